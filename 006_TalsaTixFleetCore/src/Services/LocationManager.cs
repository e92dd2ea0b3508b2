/*
 * Loads the organisation's locations once through the data controller, maps them to view models
 * and caches the list for later calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;

namespace TalsaTix.Fleet.Core.Services
{
    public class LocationManager : ILocationManager
    {
        private readonly IDataController _dataContext;

        public LocationManager(IDataController dataContext)
        {
            _dataContext = dataContext;
        }

        public async Task<List<LocationViewModel>> FetchLocationsAsync(bool hardRefresh = false)
        {
            // A cached list is returned as the same instance, so all callers share it. hardRefresh
            // forces a reload that replaces the cache.
            if (Locations == null || hardRefresh)
            {
                var locations = await _dataContext.GetLocationsByOrgAsync();
                Locations = locations.Map<List<LocationViewModel>>();
            }

            return Locations;
        }

        private List<LocationViewModel> Locations { get; set; }

    }
}
