/*
 * Runs the first-login load in the background when the view is created. It clears the
 * authentication cache and resets the selection flag, then loads organisations and the selected
 * organisation and runs the first-time setup. When an organisation is found, it updates asset
 * permissions and preloads assets, drivers and events in parallel, then navigates to
 * NavigationViewModel. ProgressText and ProgressBarValue report each stage to the view, and if any
 * step throws, the error message replaces ProgressText.
 */
using System;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Navigation;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Data.Interfaces;

namespace TalsaTix.Fleet.Core
{
    public class FirstLoginViewModel : BaseViewModel
    {

        private readonly IAuthenticationManager _auth;
        private readonly IUserSettings _userSettings;
        private readonly IOrganisationManager _org;
        private readonly IDataController _dataContext;
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;

        private string _progressText;
        /// <summary>
        /// The default step is 0.25. On the organisation path there are four default advances: one
        /// after permissions and one from each of the three preloads. That gives 4 × 0.25 = 1.0, a
        /// full bar.
        /// </summary>
        private readonly double _defaultProgressStep = 25.0 / 100.0;
        /// <summary>
        /// The three preload tasks may advance the bar at the same time, and += is a
        /// read-modify-write. Without this lock, concurrent increments could be lost and the bar
        /// would stop short of 1.0.
        /// </summary>
        private readonly object _progressLock = new object();

        public FirstLoginViewModel(
            IUserSettings userSettings,
            IAuthenticationManager auth,
            IOrganisationManager org,
            IDataController dataContext,
            IAssetManager assetManager,
            IDriverManager driverManager,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService
        ) : base(logProvider, navigationService)
        {

            _auth = auth;
            _userSettings = userSettings;
            _org = org;
            _dataContext = dataContext;
            _assetManager = assetManager;
            _driverManager = driverManager;
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // The work is queued with Task.Run, so ViewCreated returns at once and the load
            // continues off the caller's thread.
            Task.Run(async () =>
            {
                await _auth.ClearCache();
                _userSettings.HasSelections = false;
                ProgressText = SharedContext.IsLight ? LanguageResolver.LoadingCompanySites : LanguageResolver.LoadingOrganizationSites;
                await _org.LoadOrganisations(true, true);
                var org = await _org.LoadSelectedOrganisation();

                // This setup runs whether or not a selected organisation was loaded.
                await _auth.SetupFirstTimeFor_17_15();

                if (org != null)
                {
                    await UpdateAssetPermissionsAsync();
                    AdvanceProgressStatus();
                    ProgressText = SharedContext.IsLight ? LanguageResolver.LoadingVehiclesUsersEvents : LanguageResolver.LoadingAssetsDriversEvents;
                    await Task.WhenAll(
                        PreloadAssetsAsync(),
                        PreloadDriversAsync(),
                        PreloadEventsAsync());
                }
                else
                {
                    // With no organisation there are no preloads to advance the bar, so a single
                    // step of 1 fills it before navigation.
                    AdvanceProgressStatus(1);
                }
                // Navigation is reached only if every await succeeds; if a step throws, the
                // failure message is shown in ProgressText instead.
                await NavigationService.Navigate<NavigationViewModel>();
            }).ContinueWith(t => ProgressText = t.Exception?.GetBaseException().Message, TaskContinuationOptions.OnlyOnFaulted);
        }

        public string ProgressText
        {
            get => _progressText;
            set
            {
                _progressText = value;
                RaisePropertyChanged(() => ProgressText);
            }
        }

        /// <summary>
        /// The setter is private, so the value changes only through AdvanceProgressStatus.
        /// </summary>
        public double ProgressBarValue { get; private set; }

        private void AdvanceProgressStatus(double? progressStep = null)
        {
            lock (_progressLock)
            {
                ProgressBarValue += progressStep ?? _defaultProgressStep;
                RaisePropertyChanged(() => ProgressBarValue);
            }
        }

        private async Task PreloadAssetsAsync()
        {
            // Asset selections are initialised only when the trip permission is granted.
            // ForceFetchAssets is cleared and the bar advanced either way, so a denied permission
            // still lets the bar reach 1.0.
            FetchPlatformPermission(CorePermissions.CAN_READ_ASSET_TRIPS.Id);
            if (Permissions[CorePermissions.CAN_READ_ASSET_TRIPS.Id])
            {
                await _dataContext.InitializeAssetSelectionsAsync();
            }
            _assetManager.ForceFetchAssets = false;
            AdvanceProgressStatus();
        }

        private async Task PreloadDriversAsync()
        {
            FetchPlatformPermission(CorePermissions.CAN_READ_DRIVER_TRIPS.Id);
            if (Permissions[CorePermissions.CAN_READ_DRIVER_TRIPS.Id])
            {
                await _dataContext.InitializeDriverSelectionsAsync();
            }
            _driverManager.ForceFetchDrivers = false;
            AdvanceProgressStatus();
        }

        private async Task PreloadEventsAsync()
        {
            // Unlike assets and drivers, events are preloaded without any permission check.
            await _dataContext.InitializeEventSelectionsAsync();
            AdvanceProgressStatus();
        }

    }
}
