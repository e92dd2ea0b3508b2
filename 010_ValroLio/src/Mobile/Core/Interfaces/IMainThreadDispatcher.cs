/*
 * Defines how an action or function is run on the main thread, with an awaitable task that
 * completes afterward or yields the function's result.
 */
using System;
using System.Threading.Tasks;

namespace ValroLio.Mobile.Core.Interfaces
{
    public interface IMainThreadDispatcher
    {
        Task InvokeOnMainThreadAsync(Action action);

        Task<T> InvokeOnMainThreadAsync<T>(Func<T> func);
    }
}
