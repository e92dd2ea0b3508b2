/*
 * Contract for organisations, their sites and per-organisation counts, selection and details, with
 * ids passed as long. Several reads take an orgId. GetSelectedAssetCount, GetSelectedDriverCount,
 * GetDefaultSite and the platform-type read take no organisation argument. Site changes go through
 * UpdateSite for one view model or SaveAllSites for a list.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using TalsaTix.Fleet.Common;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
    using MvvmCross.ViewModels;

    public interface IOrganisationManager
    {
        /// <summary>
        /// Both flags default to false, so a parameterless call neither requests the API fetch nor
        /// the single-organisation auto selection.
        /// </summary>
        Task<MvxObservableCollection<OrganisationViewModel>> LoadOrganisations(bool fetchFromApi = false, bool autoSelectSingleOrg = false);
        Task<OrganisationEntity> LoadSelectedOrganisation();
        Task<ModelOrganisationDetail> GetOrganisationDetailsAsync(long orgId);
        /// <summary>
        /// Unlike the other flags here, removeOldSelection defaults to true, so callers must pass
        /// false explicitly to keep it off.
        /// </summary>
        Task<bool> ValidateSelectedOrganisationAsync(bool removeOldSelection = true);
        Task SelectOrganisation(OrganisationViewModel organisation, bool autoSelectSingleOrg = false);
        Task<int> GetOrganisationCount();
        Task<MvxObservableCollection<SiteViewModel>> LoadSites(long orgId, bool ignoreCache = false);
        Task<SiteEntity> GetSitebyId(long siteId);
        Task<int> GetSiteCount(long orgId);
        Task<int> GetSelectedSiteCount(long orgId);
        Task<long> GetDefaultSite();
        Task UpdateSite(SiteViewModel site);
        Task SaveAllSites(List<SiteViewModel> siteModels);
        Task<int> GetSelectedAssetCount();
        Task<int> GetSelectedDriverCount();
        Task<CoreEnums.TalsaTixPlatformType> GetSelectedOrgPlatformType();
        Task<List<ConfigGroupEntity>> GetConfigGroups();
        Task<ModelOrgClassificationCollection> GetOrgClassifications();
        /// <summary>
        /// organisationEntity is optional and defaults to null.
        /// </summary>
        Task<ModelSystemUserOrgSession> GetSystemUserOrgSessionAsync(OrganisationEntity organisationEntity = null);
    }
}
