/*
 * Lets a caller await a view model's result on the completion source's Task, which finishes when
 * its result is set.
 */
namespace TalsaTix.Fleet.Core.ViewModels
{
    using System.Threading.Tasks;

    public interface IResultViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }
}
