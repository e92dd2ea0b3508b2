/*
 * Chooses how to show a map according to the device type: phones get a MapRefreshMessage published
 * through the messenger, while other devices navigate to MapViewModel with the given parameter.
 */
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Utilities.Platform.Application;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public static class MapViewModelExtensions
    {

        public static Task NavigateForMap(this IMvxNavigationService navigationService, IMvxMessenger messenger, IApplicationConfiguration applicationConfiguration, MapParameter mapObject, bool initialise = false)
        {
            if (applicationConfiguration.GetDeviceType() == DeviceType.Phone)
            {
                messenger.Publish(new MapRefreshMessage(mapObject, initialise, false, false, false, false));
                // The phone path returns an already-completed task, so callers can await either
                // path the same way.
                return Task.CompletedTask;
            }
            return navigationService.Navigate<MapViewModel, MapParameter>(mapObject);
        }

        public static Task NavigateForMapAllFavourites(this IMvxNavigationService navigationService)
        {
            // Navigates with a default-constructed MapParameter on every device type, with no
            // phone check as in NavigateForMap.
            return navigationService.Navigate<MapViewModel, MapParameter>(new MapParameter());
        }
    }

}
