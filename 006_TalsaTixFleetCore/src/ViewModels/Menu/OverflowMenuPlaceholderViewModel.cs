/*
 * A view model that adds nothing to BaseViewModel and passes the log provider and navigation
 * service to its constructor.
 */
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Menu
{
    public class OverflowMenuPlaceholderViewModel : BaseViewModel
    {
        public OverflowMenuPlaceholderViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
        }
    }
}
