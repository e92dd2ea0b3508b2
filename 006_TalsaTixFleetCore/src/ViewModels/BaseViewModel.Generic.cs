/*
 * Generic MvvmCross view-model bases that keep the parameter passed to Prepare in
 * NavigationParameter, for view models that only take a parameter and for those that also return a
 * result. BaseViewModelResult<TResult> holds the completion source that callers of a result
 * navigation await. When its view is torn down for good, it cancels that source if it is still
 * pending.
 */
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Messages;
using TalsaTix.Fleet.Utilities;

namespace TalsaTix.Fleet.Core.ViewModels
{
    public abstract class BaseViewModel<TParameter> : BaseViewModel, IMvxViewModel<TParameter>
    {
        protected TParameter NavigationParameter { get; private set; }

        public BaseViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        { }

        public virtual void Prepare(TParameter parameter)
        {
            // Prepare runs before Initialize in the MvvmCross lifecycle, so subclasses can read
            // NavigationParameter from Initialize onward; it stays default until then.
            NavigationParameter = parameter;
        }
    }

    public abstract class BaseViewModel<TParameter, TResult> : BaseViewModelResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        protected BaseViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        { }

        protected TParameter NavigationParameter { get; private set; }

        public virtual void Prepare(TParameter parameter)
        {
            NavigationParameter = parameter;
        }
    }

    public abstract class BaseViewModelResult<TResult> : BaseViewModel, IMvxViewModelResult<TResult>, IResultViewModel
    {
        /// <summary>
        /// Null until something assigns it; ViewDestroy tolerates null through the null-conditional
        /// checks.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource
        {
            get;
            set;
        }

        public BaseViewModelResult(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {

        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing)
            {
                // Only a finishing view cancels a task that is still pending, so an awaiting
                // caller is released instead of waiting forever; a source that is already
                // completed or faulted is left as it is, and a non-finishing destroy keeps it
                // pending.
                if (CloseCompletionSource?.Task.IsCompleted == false && !CloseCompletionSource.Task.IsFaulted)
                    CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }
    }
}
