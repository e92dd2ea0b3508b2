using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services
{
    /// <summary>
    /// This service handles retrieval of geolocation of the mobile device.
    /// </summary>
    public class MobileGeolocationService : IMobileGeolocationService
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private readonly ILogger<MobileGeolocationService> _logger;

        /// <summary>
        /// Service to mangage permissions on the mobile device.
        /// </summary>
        private readonly IPermissionService _permissionService;

        /// <summary>
        /// Service to manage popups.
        /// </summary>
        private readonly IPopupService _popupService;

        /// <summary>
        /// Service to manage navigation.
        /// </summary>
        private readonly INavigationService _navigationService;
        
        /// <summary>
        /// Performs the actual permission and location calls that this class passes on.
        /// </summary>
        private readonly IGeolocationService _geolocationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileGeolocationService"/> class.
        /// </summary>
        public MobileGeolocationService(ILogger<MobileGeolocationService> logger, IPermissionService permissionService, IPopupService popupService, INavigationService navigationService, IGeolocationService geolocationService)
        {
            _logger = logger;
            _permissionService = permissionService;
            _popupService = popupService;
            _navigationService = navigationService;
            _geolocationService = geolocationService;

            // The permission service raises these events for every permission type, so each
            // handler reacts only to the location-when-in-use permission.
            _permissionService.ShowRationaleInfo += (sender, permissionType) =>
            {
                if (permissionType == typeof(Permissions.LocationWhenInUse))
                {
                    PermissionService_ShowRationaleInfo(sender, permissionType);
                }
            };

            _permissionService.PromptUserToEnableSettings += (sender, permissionType) =>
            {
                if (permissionType == typeof(Permissions.LocationWhenInUse))
                {
                    PermissionService_PromptUserToEnableSettings(sender, permissionType);
                }
            };
        }

        public int GetDeviceLocationPermissionDenialCount()
        {
            var denialcount = _permissionService.GetDenialCount<Permissions.LocationWhenInUse>();

            _logger.LogInformation("Location permission denial count: {DenialCount}", denialcount);

            return denialcount;
        }

        /// <summary>
        /// Narrows the underlying result to a plain latitude and longitude tuple.
        /// </summary>
        public async Task<(double latitude, double longitude)> GetCurrentDeviceLocationAsync()
        {
            var currentLocation = await _geolocationService.GetCurrentDeviceLocationAsync();
            return (currentLocation.latitude, currentLocation.longitude);
        }
        
        public Task<bool> EnsureGeolocationPermissionAsync()
        {
            return _geolocationService.EnsureGeolocationPermissionAsync();
        }

        /// <summary>
        /// Handle prompt for user to enable location permission in mobile device settings.
        /// </summary>
        /// <param name="sender"> Service that raised the permission change. </param>
        /// <param name="permissionType"> Location permission type. </param>
        private async void PermissionService_PromptUserToEnableSettings(object sender, Type permissionType)
        {
            // This is an async void event handler, so an exception thrown in it is not returned to
            // the permission service.
            var confirmationResult = await _popupService.Confirmation(
                    "Please enable location service in your device settings to proceed.".Translate(),
                    "Location service disabled".Translate(),
                    "Yes".Translate(),
                    "No".Translate());

            // Opens the device settings only when the user confirms; declining does nothing
            // further.
            if (confirmationResult == ConfirmationResult.Confirmed)
            {
                _navigationService.ShowSettings();
            }
        }

        /// <summary>
        /// Handle show rationale info for location permission.
        /// </summary>
        /// <param name="sender"> Service that raised the permission change. </param>
        /// <param name="permissionType"> Location permission type. </param>
        private void PermissionService_ShowRationaleInfo(object sender, Type permissionType)
        {
            var message = "This app needs access to your location service to capture the location of an inspection.".Translate();

            // The empty string is passed as the third argument, and only "Close" is given as a
            // button label.
            _popupService.Alert(
                message,
                "Permissions required".Translate(),
                string.Empty,
                "Close".Translate());
        }
    }
}
