/*
 * Serves the fleet dashboard by combining the user's saved date range and site selection with
 * per-entity statistics queries to the data controller. Each query method first reads the saved
 * date type and site ids through this class's own getters, then passes them with its own arguments
 * to the matching data-controller call. When no site selection is saved, every site of the
 * selected organisation is used instead. Each async member runs its work inside the base class's
 * CheckForErrorsAsync, paired with a localized error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;

namespace TalsaTix.Fleet.Core.Managers
{
    /// <summary>
    /// Holds no dashboard state of its own; the date type and site ids are read from the data
    /// controller on every query, so a change saved through the Save methods applies to the next
    /// query.
    /// </summary>
    public class DashboardManager : BaseManager, IDashboardManager
    {
        private readonly IDataController _dataContext;
        private readonly IAuthenticationManager _authManager;

        public DashboardManager(IDataController dataContext, IAuthenticationManager authManager) :
            base(authManager)
        {
            _dataContext = dataContext;
            _authManager = authManager;
        }

        #region Dashboard

        /// <summary>
        /// Builds a fixed list of four choices, in the order Today, ThisWeek, ThisMonth, ThisYear,
        /// each named by ToStringFromSelectedDateType; nothing stored is read, so the list is the
        /// same on every call.
        /// </summary>
        public List<DashboardDateSelectionEntity> GetDashboardDateSelections()
        {
            var assetCountDateSelectionEntities = new List<DashboardDateSelectionEntity>
            {
                new DashboardDateSelectionEntity
                {
                    Name = CoreEnums.SelectedDateType.Today.ToStringFromSelectedDateType(),
                    DateType = CoreEnums.SelectedDateType.Today
                },
                new DashboardDateSelectionEntity
                {
                    Name = CoreEnums.SelectedDateType.ThisWeek.ToStringFromSelectedDateType(),
                    DateType = CoreEnums.SelectedDateType.ThisWeek
                },
                new DashboardDateSelectionEntity
                {
                    Name = CoreEnums.SelectedDateType.ThisMonth.ToStringFromSelectedDateType(),
                    DateType = CoreEnums.SelectedDateType.ThisMonth
                },
                new DashboardDateSelectionEntity
                {
                    Name = CoreEnums.SelectedDateType.ThisYear.ToStringFromSelectedDateType(),
                    DateType = CoreEnums.SelectedDateType.ThisYear
                }
            };
            return assetCountDateSelectionEntities;
        }

        /// <summary>
        /// Returns the persisted date type; ThisMonth is also handed to CheckForErrorsAsync next to
        /// the error text and flag.
        /// </summary>
        public async Task<CoreEnums.SelectedDateType> GetDashboardDateSelection()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var selectedDateType = await _dataContext.GetDashboardDateSelection();
                return selectedDateType;
            }, LanguageResolver.GetSelectedAssetCountError, true, CoreEnums.SelectedDateType.ThisMonth);
        }

        /// <summary>
        /// Persists the chosen range, which every later statistics query reads back through
        /// GetDashboardDateSelection.
        /// </summary>
        public async Task SaveDashboardDateSelection(CoreEnums.SelectedDateType dateSelection)
        {
            await CheckForErrorsAsync(async () =>
            {
                await _dataContext.SaveDashboardDateSelection(dateSelection);
            }, LanguageResolver.SaveDashboardDateError);
        }

        /// <summary>
        /// Returns the saved site ids, or derives them from the selected organisation when none are
        /// saved.
        /// </summary>
        public async Task<List<Int64>> GetDashboardSiteSelections()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var selectedSites = await _dataContext.GetDashboardSiteSelections();
                // Only null triggers the fallback; a saved empty list is returned unchanged, so
                // zero sites stays zero sites.
                if (selectedSites == null)
                {
                    var selectedOrg = await _dataContext.GetSelectedOrganisationAsync();
                    if (selectedOrg != null)
                    {
                        // For example, an organisation with sites 4 and 9 yields [4, 9]; if
                        // GetSitesByOrgId returns null, selectedSites stays null.
                        var sites = await _dataContext.GetSitesByOrgId(selectedOrg.Id, false);
                        selectedSites = sites?.Select(x => x.Id).ToList();
                    }
                }

                // Null when nothing is saved and no organisation is selected, and that null is
                // passed on to the data-controller queries.
                return selectedSites;
            }, LanguageResolver.GetSelectedAssetCountError, false, null, true);
        }

        /// <summary>
        /// Persists the site ids that later queries read back through GetDashboardSiteSelections.
        /// </summary>
        public async Task SaveDashboardSiteSelections(List<Int64> siteIds)
        {
            await CheckForErrorsAsync(async () =>
            {
                await _dataContext.SaveDashboardSiteSelections(siteIds);
            }, LanguageResolver.SaveDashboardSitesError);
        }
        
        /// <summary>
        /// Calls the two selection getters inside its own CheckForErrorsAsync, so each getter runs
        /// its own error handling nested within this one.
        /// </summary>
        public async Task<ModelDashboardDrivingEventTypeCollection> GetDrivingEventsAsync(CoreEnums.EntityType entityType)
        {
            return await CheckForErrorsAsync(async () =>
            {
                // Date and sites are read one after the other, before the query, so the query sees
                // whatever was saved at call time.
                var selectedDateType = await GetDashboardDateSelection();
                var targetSites = await GetDashboardSiteSelections();
                var data = await _dataContext.GetDrivingEventsAsync(entityType, selectedDateType, targetSites);

                return data;
            }, LanguageResolver.GetDrivingEventsError);
        }

        /// <summary>
        /// Same flow as GetDrivingEventsAsync, narrowed to the one event type given by eventTypeId.
        /// </summary>
        public async Task<ModelDashboardDrivingEventTypeDetailCollection> GetDrivingEventDetailsCollectionByIdAsync(
            long eventTypeId, CoreEnums.EntityType entityType)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var selectedDateType = await GetDashboardDateSelection();
                var targetSites = await GetDashboardSiteSelections();
                var data = await _dataContext.GetDrivingEventDetailsCollectionByIdAsync(eventTypeId, entityType,
                    selectedDateType, targetSites);

                return data;
            }, LanguageResolver.GetDrivingEventDetailsError);
        }
        
        public async Task<ModelDashboardTripDurationCollection> GetAverageTripDurationCollectionAsync(
            CoreEnums.EntityType entityType)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var selectedDateType = await GetDashboardDateSelection();
                var targetSites = await GetDashboardSiteSelections();
                var data =
                    await _dataContext.GetAverageTripDurationCollectionAsync(entityType, selectedDateType, targetSites);

                return data;
            }, LanguageResolver.GetAverageTripDurationError);
        }

        /// <summary>
        /// dayStart and dayEnd are passed alongside the saved range and sites rather than replacing
        /// them; the data controller receives all four.
        /// </summary>
        public async Task<ModelDashboardTripDurationDetailCollection> GetAverageTripDurationDetailsCollectionAsync(
            CoreEnums.EntityType entityType, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var selectedDateType = await GetDashboardDateSelection();
                var targetSites = await GetDashboardSiteSelections();
                var data = await _dataContext.GetAverageTripDurationDetailsCollectionAsync(entityType,
                    selectedDateType, targetSites, dayStart, dayEnd);

                return data;
            }, LanguageResolver.GetAverageTripDurationDetailsError);
        }

        public async Task<ModelDashboardTripDistanceCollection> GetAverageTripDistanceCollectionAsync(
            CoreEnums.EntityType entityType)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var selectedDateType = await GetDashboardDateSelection();
                var targetSites = await GetDashboardSiteSelections();
                var data =
                    await _dataContext.GetAverageTripDistanceCollectionAsync(entityType, selectedDateType,
                        targetSites);

                return data;
            }, LanguageResolver.GetAverageTripDistanceError);
        }

        /// <summary>
        /// Mirrors GetAverageTripDurationDetailsCollectionAsync but for distance, with the same
        /// argument order to the data controller.
        /// </summary>
        public async Task<ModelDashboardTripDistanceDetailCollection> GetAverageTripDistanceDetailsCollectionAsync(
            CoreEnums.EntityType entityType, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var selectedDateType = await GetDashboardDateSelection();
                var targetSites = await GetDashboardSiteSelections();
                var data = await _dataContext.GetAverageTripDistanceDetailsCollectionAsync(entityType,
                    selectedDateType, targetSites, dayStart, dayEnd);

                return data;
            }, LanguageResolver.GetAverageTripDistanceDetailsError);
        }

        #endregion
    }
}
