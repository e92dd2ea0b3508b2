/*
 * Sits between the app's view models and the data controller for organisations, sites, selection
 * counts, config groups and classifications. Most public methods pass one data-controller call
 * through CheckForErrorsAsync, each with its own localized error message, and map entities to view
 * models with Map. SelectOrganisation persists the chosen organisation and makes sure it has site
 * selections. Unless the organisation is being auto-selected, it then prepares the driver, asset
 * and event selections, and it finally tells the shared context the organisation's platform type.
 * LoadOrganisations runs that selection path by itself when asked to auto-select and exactly one
 * organisation comes back.
 */
using TalsaTix.Fleet.Core.Interfaces;
using TalsaTix.Fleet.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Data;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.Managers
{
    public class OrganisationManager : BaseManager, IOrganisationManager
    {
        /// <summary>
        /// Source for every organisation, site, count and session lookup made here; this manager
        /// keeps no cached data of its own.
        /// </summary>
        private readonly IDataController _dataContext;
        private readonly IAuthenticationManager _authManager;
        private readonly ISharedContext _sharedContext;
        private readonly IUserSettings _userSettings;
        #region Constructors


        /// <summary>
        /// The authentication manager is handed to BaseManager and also kept in a field.
        /// </summary>
        public OrganisationManager(IDataController dataContext,
                                   IAuthenticationManager authManager,
                                   ISharedContext sharedContext,
                                   IUserSettings userSettings) 
            : base(authManager)
        {
            _dataContext = dataContext;
            _authManager = authManager;
            _sharedContext = sharedContext;
            _userSettings = userSettings;
        }
        #endregion

        #region Organisations

        /// <summary>
        /// Loads all the organisations by user
        /// </summary>
        /// <returns></returns>
        public async Task<MvxObservableCollection<OrganisationViewModel>> LoadOrganisations(bool fetchFromApi = false, bool autoSelectSingleOrg = false)
        {
            return await CheckForErrorsAsync(async () =>
            {
                MvxObservableCollection<OrganisationViewModel> organisations = new MvxObservableCollection<OrganisationViewModel>();

                // Ordering by the negated Selected flag puts selected organisations first, because
                // false sorts before true; ties sort by name. For example, { B unselected, A
                // unselected, C selected } becomes C, A, B.
                var orgEntities = (await _dataContext.GetOrganisationsForUser(fetchFromApi))
                    .OrderBy(d => !d.Selected)
                    .ThenBy(d => d.Name);
                organisations = new MvxObservableCollection<OrganisationViewModel>(orgEntities.Map<List<OrganisationViewModel>>());
                // With zero organisations, with more than one, or with the flag off, the list is
                // returned as is and no selection is made.
                if (autoSelectSingleOrg && organisations.Count == 1)
                {
                    var orgModel = organisations.First();
                    // The view model is marked selected before mapping, so the entity built from
                    // it also carries Selected = true.
                    orgModel.Selected = true;
                    var orgEntity = orgModel.Map<OrganisationEntity>();
                    // Awaited only for its effect on the data controller before selection; the
                    // returned session is not used here.
                    await _dataContext.GetSystemUserOrgSessionAsync(orgEntity);
                    // Passing autoSelectSingleOrg (true on this path) makes SelectOrganisation
                    // skip initializing driver, asset and event selections.
                    await SelectOrganisation(orgModel, autoSelectSingleOrg);
                }

                return organisations;
            }, LanguageResolver.NoConnectivityCannotFetchOrgs);
        }

        /// <summary>
        /// Get Organisation Detail by Orgnisation Id
        /// </summary>
        /// <param name="orgId">organisation Id</param>
        /// <returns></returns>
        public async Task<ModelOrganisationDetail> GetOrganisationDetailsAsync(long orgId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetOrganisationDetailByIdAsync(orgId);
            }, LanguageResolver.GetOrgDetailError);
        }


        /// <summary>
        /// Gets organisation count
        /// </summary>
        /// <returns>System user organisation count.</returns>
        public async Task<int> GetOrganisationCount()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var result = await _dataContext.GetOrganisationCount();
                return result;
            }, LanguageResolver.GetOrganisationCountError);
        }
        #endregion

        #region Selected Org

        /// <summary>
        /// Loads selected organisation.
        /// </summary>
        /// <returns></returns>
        public async Task<OrganisationEntity> LoadSelectedOrganisation()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var org = await _dataContext.GetSelectedOrganisationAsync();
                return org;
            }, LanguageResolver.LoadSelectedOrganisationError);
        }

        /// <summary>
        /// Validates the selected organisation async.
        /// </summary>
        /// <returns>The selected organisation async.</returns>
        /// <param name="removeOldSelection">If set to <c>true</c> remove old selection.</param>
        public async Task<bool> ValidateSelectedOrganisationAsync(bool removeOldSelection = true)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var result = await _dataContext.ValidateSelectedOrganisationAsync(removeOldSelection);
                return result;
            }, LanguageResolver.ValidateSelectedOrganisationError);
        }

        /// <summary>
        /// Selects new organisation for the user and initializes collections
        /// </summary>
        /// <param name="organisation"></param>
        public async Task SelectOrganisation(OrganisationViewModel organisation, bool autoSelectSingleOrg = false)
        {
            await CheckForErrorsAsync(async () =>
            {
                var newSelectedOrganisation = organisation.Map<OrganisationEntity>();
                // The organisation must be saved before the site lookup below, which reads by this
                // organisation's id. ConfigureAwait(false) lets the rest of the lambda continue
                // off the caller's synchronization context, including the platform-type update.
                await _dataContext.SaveOrgSelection(newSelectedOrganisation).ConfigureAwait(false);

                var orgSiteSelections = await _dataContext.GetSiteSelectionsByOrgId(organisation.OrgId);
                // A null list and an empty list are treated alike, so an organisation with no
                // stored site filter ends up with all of its sites selected.
                if (orgSiteSelections == null || (orgSiteSelections != null && orgSiteSelections.Count == 0))
                {
                    // Select all sites for org due to no sites filter values selected
                    await _dataContext.SelectAllSitesForOrg().ConfigureAwait(false);
                }

                // Don't need to prepopulate selections here when autoselecting a single org.
                // The selections will be taken care of when coming from the welcome screen.
                if (!autoSelectSingleOrg)
                {
                    // The three initialize calls run one after another, each awaited before the
                    // next starts.
                    await _dataContext.InitializeDriverSelectionsAsync();
                    await _dataContext.InitializeAssetSelectionsAsync();
                    await _dataContext.InitializeEventSelectionsAsync();
                }

                // Runs on both the manual and the auto-select path, after all persistence steps
                // have finished.
                _sharedContext.UpdatePlatformType(newSelectedOrganisation.PlatformType);
            }, LanguageResolver.SelectOrganisationError, true);
        }

        /// <summary>
        /// Not wrapped in CheckForErrorsAsync itself; error handling comes from
        /// LoadSelectedOrganisation.
        /// </summary>
        public async Task<CoreEnums.TalsaTixPlatformType> GetSelectedOrgPlatformType()
        {
            var selectedOrg = await LoadSelectedOrganisation();
            // With no selected organisation, the literal 0 converts to the enum's zero value.
            return selectedOrg?.PlatformType ?? 0;
        }



        #endregion

        #region Sites

        /// <summary>
        /// Loads sites by mapping to the view models.
        /// </summary>
        /// <returns>The sites.</returns>
        /// <param name="organisationId">Organisation identifier.</param>
        /// <param name="ignoreCache">If set to <c>true</c> ignore cached sites.</param>
        public async Task<MvxObservableCollection<SiteViewModel>> LoadSites(long organisationId, bool ignoreCache = false)
        {
            return await CheckForErrorsAsync(async () =>
            {
                // ignoreCache is passed straight through; its default of false lets the data
                // controller serve cached sites.
                var siteEntities = await _dataContext.GetSitesByOrgId(organisationId, ignoreCache);
                // Filtering on OrgId again drops any returned site that belongs to another
                // organisation before mapping.
                return new MvxObservableCollection<SiteViewModel>(
                    siteEntities.Where(s => s.OrgId == organisationId).Map<List<SiteViewModel>>());
            }, LanguageResolver.NoConnectivityCannotFetchSites);
        }

        public async Task<SiteEntity> GetSitebyId(long siteId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSiteById(siteId);
            }, LanguageResolver.GetSiteByIdError);
        }

        /// <summary>
        /// Gets the site count.
        /// </summary>
        /// <returns>The site count.</returns>
        public async Task<int> GetSiteCount(long orgId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var result = await _dataContext.GetSiteCount(orgId);
                return result;
            }, LanguageResolver.GetSiteCountError);
        }

        /// <summary>
        /// Gets the selected site count.
        /// </summary>
        /// <returns>The selected site count.</returns>
        public async Task<int> GetSelectedSiteCount(long orgId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var result = await _dataContext.GetSelectedSiteCount(orgId);
                return result;
            }, LanguageResolver.GetSelectedSiteCountError);
        }


        /// <summary>
        /// Gets the default site based on the organistion id.
        /// </summary>
        /// <returns>The default site.</returns>
        public async Task<long> GetDefaultSite()
        {
            // Reads the selected organisation straight from the data controller, without the
            // CheckForErrorsAsync wrapper used elsewhere.
            var org = await _dataContext.GetSelectedOrganisationAsync();
            if (org != null)
            {
                // Uses LoadSites with its default, so cached sites may be used.
                var sites = await LoadSites(org.Id);
                if (sites?.Count > 0)
                {
                    // Picks the first site flagged IsDefaultSite; if several are flagged, list
                    // order decides.
                    var incidentSite = sites.FirstOrDefault(s => s.IsDefaultSite);
                    if (incidentSite != null)
                    {
                        return incidentSite.SiteId;
                    }
                }
            }

            // Returned when there is no selected organisation, no sites, or no site flagged as
            // default. For example, sites { 12 not default, 15 not default } return 0, while { 12
            // not default, 15 default } return 15.
            return 0;
        }

        /// <summary>
        /// Updates the specified site.
        /// </summary>
        /// <returns>The site.</returns>
        /// <param name="site">Site.</param>
        public async Task UpdateSite(SiteViewModel site)
        {
            await CheckForErrorsAsync(async () =>
            {
                // Mapping goes through Utility.Try with a log message; a null result skips the
                // save, so nothing is persisted.
                var siteEntity = Utility.Try(() => site.Map<SiteEntity>(),
                                             message: "OrganisationManager failed to map site view model to site!");
                if (siteEntity != null)
                {
                    await _dataContext.SaveSiteSelection(siteEntity);
                }
            }, LanguageResolver.UpdateSiteError, true);
        }

        /// <summary>
        /// Updates the all sites.
        /// </summary>
        /// <returns>The all sites.</returns>
        public async Task SaveAllSites(List<SiteViewModel> siteModels)
        {
            await CheckForErrorsAsync(async () =>
            {
                // Maps the whole list in one step; a null result means no site selections are
                // saved at all.
                var siteEntities = Utility.Try(() => siteModels.Map<List<SiteEntity>>(),
                                               message: "OrganisationManager failed to map sites view model to sites!");
                //Remove artificial 'All' site
                if (siteEntities != null)
                {
                    // Removes the entry whose Name equals the localized "All" text. If there is
                    // none, FirstOrDefault gives null and List.Remove(null) returns false, leaving
                    // the list unchanged.
                    siteEntities.Remove(siteEntities.FirstOrDefault(s => s.Name == LanguageResolver.All));
                    // The whole remaining list is saved in one call, not one site at a time.
                    await _dataContext.SaveSiteSelections(siteEntities);
                }
            }, LanguageResolver.SaveAllSitesError, true);
        }


        /// <summary>
        /// Gets the selected asset count.
        /// </summary>
        /// <returns>The selected asset count.</returns>
        public async Task<int> GetSelectedAssetCount()
        {
            return await CheckForErrorsAsync(async () =>
            {
                // Takes no organisation id, unlike the site counts, so the scope of the count is
                // left to the data controller.
                var result = await _dataContext.GetSelectedAssetCount();
                return result;
            }, LanguageResolver.GetSelectedAssetCountError);
        }

        /// <summary>
        /// Gets the selected driver count.
        /// </summary>
        /// <returns>The selected driver count.</returns>
        public async Task<int> GetSelectedDriverCount()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var result = await _dataContext.GetSelectedDriverCount();
                return result;
            }, LanguageResolver.GetSelectedDriverCountError);
        }
        #endregion

        #region Organisation Groups & Classification

        /// <summary>
        /// Returns the data controller's list as is, with no mapping to view models.
        /// </summary>
        public async Task<List<ConfigGroupEntity>> GetConfigGroups()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var groups = await _dataContext.GetConfigGroups();
                return groups;
            }, LanguageResolver.GetConfigGroupsError);
        }

        /// <summary>
        /// Returned as the data controller's model type, without mapping.
        /// </summary>
        public async Task<ModelOrgClassificationCollection> GetOrgClassifications()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetOrgClassifications();
            }, LanguageResolver.GetOrgClassificationListError);
        }
        #endregion
        #region Shared API Methods
        /// <summary>
        /// A null organisation entity is passed through unchanged; how null is read is up to the
        /// data controller.
        /// </summary>
        public async Task<ModelSystemUserOrgSession> GetSystemUserOrgSessionAsync(OrganisationEntity organisationEntity = null)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSystemUserOrgSessionAsync(organisationEntity);
            }, LanguageResolver.GetSystemUserOrgSessionError, true);
        }
        #endregion
    }
}
