/*
 * Keeps the inspection in progress in memory and mirrors it to device preferences so it survives
 * an app restart. The in-progress state is the result model, template, asset and asset type.
 * SetCurrentInspectionForSelectedTemplate loads or creates the inspection, attaches the chosen
 * template and organisation, starts a background location capture and writes each key.
 * LoadCurrentInspection and LoadCurrentInspectionAsset read those keys back, and
 * ClearCurrentInspection removes them. NavigateToCurrentInspectionPage rebuilds the Shell route to
 * a saved page. The remaining methods pass fetches and saves on to the inspection request layer or
 * the local application store.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Labels.Enums;
using ValroLio.Mobile.Controls.Labels.Models;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using Microsoft.Maui.Devices;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services
{
    class InspectionService : IInspectionService
    {
        private readonly ILogger<InspectionService> _logger;
        private readonly IApplicationStore _applicationStore;
        private readonly IInspectionRequests _inspectionRequests;
        private readonly IUserAccountInfo _userAccountInfo;
        private readonly ILanguageService _languageService;
        private readonly Microsoft.Maui.Storage.IPreferences _preferences;
        private readonly IGlobalPreferences _globalPreferences;
        private readonly IMobileGeolocationService _mobileGeolocationService;

        public InspectionService(ILogger<InspectionService> logger, IApplicationStore applicationStore, IInspectionRequests inspectionRequests,
            IUserAccountInfo userAccountInfo, ILanguageService languageService, Microsoft.Maui.Storage.IPreferences preferences,
            IGlobalPreferences globalPreferences, IMobileGeolocationService mobileGeolocationService)
        {
            (_logger, _applicationStore, _inspectionRequests, _userAccountInfo) = (logger, applicationStore, inspectionRequests, userAccountInfo);
            (_languageService, _preferences, _globalPreferences, _mobileGeolocationService) = (languageService, preferences, globalPreferences, mobileGeolocationService);
        }

        public AssetModel? CurrentInspectionAsset { get; set; }
        public bool IsExternalInspection { get; set; }
        public AssetType CurrentInspectionAssetType { get; set; }
        public InspectionResultModel CurrentInspection { get; set; }
        public TemplateModel? CurrentInspectionType { get; set; }

        /// <summary>
        /// True when the template requires any of the three meter readings; with no template every
        /// term falls back to false. NavigateToCurrentInspectionPage uses this to drop the readings
        /// page from the rebuilt route.
        /// </summary>
        public bool IncludeCompleteInspectionRoute =>
            (CurrentInspectionType?.MustTakeOdometerReading ?? false) ||
            (CurrentInspectionType?.MustTakeHourMeterReading ?? false) ||
            (CurrentInspectionType?.MustTakeHubometerReading ?? false);

        public Dictionary<long, List<InspectionResultModel>> InspectionHistoryPerAsset { get; set; } = new();

        /// <summary>
        /// Ordered page routes of an inspection; the routes up to a saved page are joined to rebuild
        /// navigation to it.
        /// </summary>
        private readonly List<string> _inspectionPageStack = new()
        {
            "InspectionPage",
            "CompleteInspectionPage"
        };

        /// <summary>
        /// Removes the six inspection keys and nulls three in-memory values. The ExternalInspection
        /// preference, IsExternalInspection and CurrentInspectionAssetType are left unchanged.
        /// </summary>
        public void ClearCurrentInspection()
        {
            _preferences.Remove("CurrentInspection");
            _preferences.Remove("CurrentInspectionStart");
            _preferences.Remove("CurrentInspectionType");
            _preferences.Remove("CurrentInspectionPageRoute");
            _preferences.Remove("CurrentInspectionAsset");
            _preferences.Remove("CurrentInspectionAssetType");
            CurrentInspection = null;
            CurrentInspectionAsset = null;
            CurrentInspectionType = null;
            _logger.LogDebug("Currently selected inspection reset");
        }

        /// <summary>
        /// The badge text is the translated enum description. FailCritical maps to Critical,
        /// PendingMajor to Warning, and PassMinor and Pass to Success. Any other status returns
        /// null instead of a badge, so callers must handle a missing badge.
        /// </summary>
        public StatusBadgeModel GenerateInspectionStatusBadge(VehicleInspection.Mobile.Enums.InspectionStatus status)
        {
            var statusBadge = new StatusBadgeModel();
            statusBadge.StatusText = _languageService.Translate(status.GetEnumDescription());
            switch (status)
            {
                case VehicleInspection.Mobile.Enums.InspectionStatus.FailCritical:
                    statusBadge.StatusBadgeType = StatusBadgeType.Critical;
                    break;
                case VehicleInspection.Mobile.Enums.InspectionStatus.PendingMajor:
                    statusBadge.StatusBadgeType = StatusBadgeType.Warning;
                    break;
                case VehicleInspection.Mobile.Enums.InspectionStatus.PassMinor:
                case VehicleInspection.Mobile.Enums.InspectionStatus.Pass:
                    statusBadge.StatusBadgeType = StatusBadgeType.Success;
                    break;
                default:
                    return null;
            }
            return statusBadge;
        }

        public void GetInspection(long inspectionId, Action<InspectionResultModel> refresh = null)
        {
            // The organisation scope is the OrganisationGroupId of the first driver on the
            // selected account, the same lookup the other fetch methods use. The result arrives
            // through the refresh callback rather than a return value.
            _inspectionRequests.GetInspection(_userAccountInfo.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, inspectionId, refresh);
        }

        public async Task<InspectionResultModel> GetInspectionResultFromDatabaseByIdAsync(long id)
        {
            // Looks up by the store's own record id, whereas GetInspectionResultFromDatabaseAsync
            // looks up by inspection id. Both convert the stored record with ToUIModel.
            var inspectionData = await _applicationStore.Inspections.SelectByIdAsync(_userAccountInfo.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, id);
            return inspectionData.ToUIModel();
        }

        public async Task<InspectionResultModel> GetInspectionResultFromDatabaseAsync(long inspectionId)
        {
            var inspectionData = await _applicationStore.Inspections.SelectByInspectionIdAsync(_userAccountInfo.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, inspectionId);
            
            return inspectionData.ToUIModel();
        }

        /// <summary>
        /// Searches vehicles first and then trailers with the same id. An id found among vehicles
        /// never reaches the trailer lookup, and null means neither store has it.
        /// </summary>
        public async Task<AssetModel?> GetAssetFromDatabaseAsync(long assetId)
        {
            var vehicle = await _applicationStore.Vehicles.SelectVehicleByIdAsync(assetId);

            if (vehicle != null) 
                return vehicle.ToUIModel();

            var trailer = await _applicationStore.Trailers.SelectTrailerByIdAsync(assetId);

            if (trailer != null)
                return trailer.ToUIModel();

            return null;
        }

        public void GetLastSyncedInspectionSummaries(DateTime startDate, DateTime endDate,
            List<LastSyncedInspectionSummaryItemModel> itemModels, Action<List<InspectionResultModel>> refresh)
        {
            // Unlike the other fetches, the organisation comes from the CurrentOrgId global
            // preference. A missing or non-numeric value leaves orgId at 0, and the request is
            // still sent with 0.
            long.TryParse(_globalPreferences.Get<string>("CurrentOrgId"), out var orgId);

            _inspectionRequests.GetLastSyncedInspectionSummaries(orgId, startDate, endDate, itemModels, refresh);
        }

        public void GetLatestInspection(long assetId, Action<InspectionResultModel> refresh)
        {
            _inspectionRequests.GetLatestInspection(_userAccountInfo.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, assetId, refresh);
        }

        public void LoadCurrentInspectionAsset()
        {
            // The asset type is read first because it chooses the model to deserialise: Vehicle
            // gives VehicleModel and every other value gives TrailerModel.
            var assetType = _preferences.TryGetLocalStorage<AssetType>("CurrentInspectionAssetType");

            CurrentInspectionAssetType = assetType;

            CurrentInspectionAsset = assetType switch
            {
                AssetType.Vehicle => _preferences.TryGetLocalStorage<VehicleModel>("CurrentInspectionAsset"),
                _ => _preferences.TryGetLocalStorage<TrailerModel>("CurrentInspectionAsset")
            };
        }

        public void SetExternalInspection(bool isExternalInspection)
        {
            // LoadCurrentInspection copies this stored flag into IsExternalInspection.
            _preferences.SetLocalStorage("ExternalInspection", isExternalInspection);
        }

        public bool GetExternalInspection()
        {
            return _preferences.TryGetLocalStorage<bool>("ExternalInspection");
        }

        /// <summary>
        /// Restores the inspection and template from preferences. With no saved inspection it
        /// creates a new one stamped with the organisation and the UTC creation time. With a saved
        /// one whose start coordinates are missing or have latitude exactly 0, it starts a location
        /// capture.
        /// </summary>
        public void LoadCurrentInspection()
        {
            CurrentInspection = _preferences.TryGetLocalStorage<InspectionResultModel>("CurrentInspection");
            CurrentInspectionType = _preferences.TryGetLocalStorage<TemplateModel>("CurrentInspectionType");
            IsExternalInspection = GetExternalInspection();

            if (CurrentInspection == null)
            {
                CurrentInspection = new InspectionResultModel
                {
                    OrganisationId = _userAccountInfo.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId,
                    DateTimeCreated = DateTime.UtcNow
                };
            }
            else
            {
                // ensure Current Inspection always has a start location
                if (CurrentInspection.StartCoordinates == null || CurrentInspection.StartCoordinates.Latitude == 0)
                {
                    // Not awaited, so this method returns before the location is captured or
                    // stored.
                    Task.Run(() => CaptureStartLocation());
                }
            }
        }

        /// <summary>
        /// Collects routes from the stack up to and including the saved one. Given
        /// "CompleteInspectionPage", the result is "InspectionPage/CompleteInspectionPage"; given
        /// "InspectionPage" it is just "InspectionPage"; a route not in the stack yields every
        /// route. If the template needs no readings, "CompleteInspectionPage" is removed, leaving
        /// "InspectionPage".
        /// </summary>
        public async Task NavigateToCurrentInspectionPage(string currentInspectionPageRoute)
        {
            var navigationRoutes = new List<string>();

            foreach (var item in _inspectionPageStack)
            {
                navigationRoutes.Add(item);
                if (item == currentInspectionPageRoute)
                    break;
            }

            // A template that asks for no readings skips the readings page.
            if (!IncludeCompleteInspectionRoute)
                navigationRoutes.Remove("CompleteInspectionPage");

            // The false argument makes Shell navigate without animation.
            await Shell.Current.GoToAsync(string.Join("/", navigationRoutes), false);
        }

        public void SaveInspection(InspectionResultModel inspection)
        {
            _inspectionRequests.SaveInspection(inspection);
        }

        /// <summary>
        /// Sets the coordinates to 0,0 first when none are held, so that a denied permission leaves
        /// a value and keeps any earlier ones; a zero latitude is what LoadCurrentInspection treats
        /// as "no location yet" and retries.
        /// </summary>
        public async Task CaptureStartLocation()
        {
            CurrentInspection.StartCoordinates ??= new CoordinateModel { Latitude = 0, Longitude = 0 };
            if (await _mobileGeolocationService.EnsureGeolocationPermissionAsync())
            {
                _logger.LogDebug("Requesting current location");
                var currentLocation = await _mobileGeolocationService.GetCurrentDeviceLocationAsync();
                _logger.LogDebug("Current location returned as {@currentLocation}", currentLocation);
                // Overwrites the placeholder 0,0 only after permission is granted. The save below
                // therefore stores real coordinates, not the placeholder.
                CurrentInspection.StartCoordinates.Latitude = currentLocation.latitude;
                CurrentInspection.StartCoordinates.Longitude = currentLocation.longitude;
                _preferences.SetLocalStorage("CurrentInspection", CurrentInspection);
            }
        }

        /// <summary>
        /// LoadCurrentInspection runs first so that a saved inspection is continued rather than
        /// replaced. The given template then overrides any stored one, and the page route is reset
        /// to "InspectionPage". The asset and asset type written at the end come from properties
        /// the caller sets beforehand.
        /// </summary>
        public void SetCurrentInspectionForSelectedTemplate(TemplateModel templateModel)
        {
            _logger.LogDebug("Creating or loading inspection");
            LoadCurrentInspection();
            CurrentInspectionType = templateModel ?? null;
            CurrentInspection.OrganisationId = _userAccountInfo.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId;
            // Not awaited; its own save of CurrentInspection can land before or after the save
            // below.
            Task.Run(() => CaptureStartLocation());
            _logger.LogDebug("Saving inspection to local storage");
            _preferences.SetLocalStorage("CurrentInspectionType", templateModel);
            _preferences.SetLocalStorage("CurrentInspectionStart", DateTime.UtcNow);
            _preferences.SetLocalStorage("CurrentInspectionPageRoute", "InspectionPage");
            _preferences.SetLocalStorage("CurrentInspection", CurrentInspection);
            _preferences.SetLocalStorage("CurrentInspectionAsset", CurrentInspectionAsset);
            _preferences.SetLocalStorage("CurrentInspectionAssetType", CurrentInspectionAssetType);
        }
    }
}
