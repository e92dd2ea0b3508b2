/*
 * Declares one awaitable fetch of location view models, where hardRefresh defaults to false.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using ViewModels.NotificationRules;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface ILocationManager
    {
        Task<List<LocationViewModel>> FetchLocationsAsync(bool hardRefresh = false);
    }
}
