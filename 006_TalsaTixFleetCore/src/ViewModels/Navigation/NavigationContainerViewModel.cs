/*
 * A container view model whose only behaviour is a lazily created command that opens the map
 * showing all favourites through the navigation service.
 */
using TalsaTix.Fleet.Core.ViewModels.Maps;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.ViewModels.Navigation
{
    public class NavigationContainerViewModel : BaseViewModel
    {
        public NavigationContainerViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
        }

        private IMvxAsyncCommand _navigateForMapCommond;
        
        /// <summary>
        /// Built on first access and cached, so repeated binding reads return the same command.
        /// </summary>
        public IMvxAsyncCommand NavigateForMapCommond => _navigateForMapCommond ?? (_navigateForMapCommond = new MvxAsyncCommand(NavigateForMapAsync));

        private Task NavigateForMapAsync()
        {
            return NavigationService.NavigateForMapAllFavourites();
        }

    }
}
