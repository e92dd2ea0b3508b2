using System;
using System.Threading.Tasks;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Async
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs an async body to its end from synchronous code. The body runs on the thread pool,
        /// so a caller on a UI thread does not deadlock; its exception reaches the caller unwrapped.
        /// </summary>
        public static void RunSync(Func<Task> task) => Task.Run(task).GetAwaiter().GetResult();
    }
}
