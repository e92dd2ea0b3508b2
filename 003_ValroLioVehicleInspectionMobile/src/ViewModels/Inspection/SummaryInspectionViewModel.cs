/*
 * Backs the summary step of a vehicle inspection by working out an overall outcome and then saving
 * the finished inspection. On initialization it takes the current asset and inspection from the
 * inspection service and derives an outcome from the failed steps. It then maps that outcome to an
 * alert and a status badge for display. The Next command records end coordinates, fills in
 * completion and external asset details, saves and clears the inspection, sends refresh and reset
 * messages, and navigates to the dashboard. NavigateBack stores which inspection page route
 * applies before delegating to the base navigation.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Storage;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Controls.Labels.Models;
using ValroLio.Mobile.Controls.Labels.Enums;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Authentication.Extensions;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Inspection
{
    public partial class SummaryInspectionViewModel : InspectionBaseViewModel
    {
        /// <summary>
        /// The logger
        /// </summary>
        private readonly ILogger<SummaryInspectionViewModel> _logger;

        /// <summary>
        /// The mobile geolocation service
        /// </summary>
        private readonly IMobileGeolocationService _mobileGeolocationService;

        /// <summary>
        /// The context
        /// </summary>
        private readonly ICoreContext _context;

        /// <summary>
        /// The inspection
        /// </summary>
        private InspectionResultModel _inspection;

        /// <summary>
        /// The selected asset
        /// </summary>
        [ObservableProperty]
        private ImageListItemModel _selectedAsset;

        /// <summary>
        /// The summary inspection alert
        /// </summary>
        [ObservableProperty]
        AlertLabelModel _summaryInspectionAlert;

        /// <summary>
        /// The summary inspection status
        /// </summary>
        [ObservableProperty]
        StatusBadgeModel _summaryInspectionStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryInspectionViewModel"/> class
        /// </summary>
        /// <param name="logger">The logger instance</param>
        /// <param name="assetSelectionService">The service responsible for managing asset selection and reset
        /// operations.</param>
        /// <param name="languageService">The service providing language and localization support.</param>
        /// <param name="inspectionService">The service used to manage the inspection lifecylce from start to finish.</param>
        /// <param name="navigationService">The service responsible for navigation within the application.</param>
        /// <param name="assetService">The service responsible for provisioning and managing assets.</param>
        /// <param name="preferences">The local storage preferences</param>
        /// <param name="context">The context.</param>
        /// <param name="mobileGeolocationService">The mobile geolocation service</param>
        public SummaryInspectionViewModel(ILogger<SummaryInspectionViewModel> logger,
            IAssetSelectionService assetSelectionService,
            ILanguageService languageService,
            IInspectionService inspectionService,
            INavigationService navigationService,
            IAssetService assetService,
            IPreferences preferences,
            ICoreContext context,
            IMobileGeolocationService mobileGeolocationService)
            : base(assetSelectionService, languageService, inspectionService, navigationService, preferences)
        {
            _logger = logger;
            _mobileGeolocationService = mobileGeolocationService;
            _context = context;
        }

        /// <summary>
        /// Initializes this instance
        /// </summary>
        /// <returns>The awaitable task</returns>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // This call must run first because it assigns _inspection, which both following calls
            // read and write; reversing the order would leave them working on an unset or stale
            // inspection.
            SetSelectedAssetAndInspectionType();
            await CalculateVehicleInspectionOutcome();
            // The alert and badge are chosen from the status computed by the previous call, so
            // this must follow it.
            await OnInspectionStatusChanged();
        }

        /// <summary>
        /// Navigates the back
        /// </summary>
        /// <returns>The awaitable task</returns>
        public override async Task NavigateBack()
        {
            // The stored route value depends on whether the complete-inspection route is part of
            // the flow, and it is written before the base navigation runs.
            if (_inspectionService.IncludeCompleteInspectionRoute)
            {
                _preferences.SetLocalStorage("CurrentInspectionPageRoute", "CompleteInspectionPage");
            }
            else
            {
                _preferences.SetLocalStorage("CurrentInspectionPageRoute", "InspectionPage");
            }
            await base.NavigateBack();
        }

        /// <summary>
        /// Navigates to the dashboard page
        /// </summary>
        /// <returns>The awaitable task</returns>
        [RelayCommand]
        protected async Task Next()
        {
            IsBusy = true;

            await Task.Delay(300);

            _logger.LogDebug("Getting End Geolocation");

            // End coordinates are always set to 0,0 first so they exist even when no location is
            // obtained. They are overwritten only if permission was never denied before,
            // permission is granted now and the device is connected. For example, a denial count
            // of 1 leaves them at 0,0.
            _inspectionService.CurrentInspection.EndCoordinates = new CoordinateModel { Latitude = 0, Longitude = 0 };

            if (_mobileGeolocationService.GetDeviceLocationPermissionDenialCount() == 0)
            {
                if (await _mobileGeolocationService.EnsureGeolocationPermissionAsync())
                {
                    if (_context.IsConnected)
                    {
                        // The location lookup runs on a thread-pool thread, and the returned tuple
                        // supplies latitude as Item1 and longitude as Item2.
                        var location = await Task.Run(_mobileGeolocationService.GetCurrentDeviceLocationAsync);
                        _inspectionService.CurrentInspection.EndCoordinates.Latitude = location.Item1;
                        _inspectionService.CurrentInspection.EndCoordinates.Longitude = location.Item2;
                    }
                }
            }

            // External asset details are filled in before the save below so that they are stored
            // with the inspection.
            SetExternalAssetInfoForCurrentInspection();

            _logger.LogDebug("Inspection EndCoordinates: {lat}, {long}", _inspectionService.CurrentInspection.EndCoordinates.Latitude, _inspectionService.CurrentInspection.EndCoordinates.Longitude);

            // The completion time is recorded in UTC, and the inspection is flagged as created on
            // this device.
            _inspectionService.CurrentInspection.DateTimeCompleted = DateTime.UtcNow;
            _inspectionService.CurrentInspection.IsLocallyCreated = true;
            _inspectionService.CurrentInspection.TemplateType = _inspectionService.CurrentInspectionType.TemplateType;
            _inspectionService.CurrentInspection.TemplateDescription = _inspectionService.CurrentInspectionType.Description;

            _logger.LogDebug("Saving Inspection");

            // Saving has to precede ClearCurrentInspection, because the object passed here is
            // taken from the service's current inspection.
            _inspectionService.SaveInspection(_inspectionService.CurrentInspection);

            _logger.LogDebug("Clearing Current Inspection");

            _inspectionService.ClearCurrentInspection();
            // The messages tell other recipients to refresh selected assets and reset their
            // current inspection. Unregistering stops this view model from receiving
            // EvaluateChecklistStateMessage once the inspection is finished.
            WeakReferenceMessenger.Default.Send(new RefreshSelectedAssetsMessage());
            WeakReferenceMessenger.Default.Send(new ResetCurrentInspectionMessage(null));
            WeakReferenceMessenger.Default.Unregister<EvaluateChecklistStateMessage>(this);

            // The route starts with "//", which MAUI Shell treats as absolute, so the dashboard is
            // reached through the sign-in and account selection routes rather than pushed onto the
            // current stack.
            await _navigationService.GoToAsync("//SignInPage/AccountSelectionPage/DashboardPage");

            IsBusy = false;
        }
        
        /// <summary>
        /// Sets the external asset information for the current vehicle inspection if required
        /// </summary>
        void SetExternalAssetInfoForCurrentInspection()
        {
            AssetModel currentInspectionAsset = _inspectionService.CurrentInspectionAsset;
            // External asset data is attached when the inspection is flagged external or when the
            // asset itself was created locally; otherwise the inspection is left unchanged.
            if (_inspectionService.IsExternalInspection || currentInspectionAsset.IsLocallyCreated)
            {
                // The registration number is appended only when present. A description "Van" with
                // registration "AB12" gives "Van - AB12", and an empty registration gives just
                // "Van".
                string externalDescription = string.IsNullOrEmpty(currentInspectionAsset.RegistrationNumber) ? currentInspectionAsset.Description : currentInspectionAsset.Description + " - " + currentInspectionAsset.RegistrationNumber;

                _inspectionService.CurrentInspection.AssetSource = AssetSource.External;
                _inspectionService.CurrentInspection.ExternalAssets = new ExternalAssetModel
                {
                    AssetType = _inspectionService.CurrentInspectionAssetType,
                    Description = externalDescription
                };
            }
        }

        /// <summary>
        /// Sets the selected asset and inspection type
        /// </summary>
        void SetSelectedAssetAndInspectionType()
        {
            // The current asset is converted into a list item model for display, and the header
            // and description texts are localized.
            SelectedAsset = VehicleConverter.ToImageListItem(_inspectionService.CurrentInspectionAsset);
            HeaderText = _languageService.Translate("Summary");
            // When there is no current inspection type, an empty string is passed to Translate
            // instead of a template description.
            DescriptionText = _languageService.Translate(_inspectionService.CurrentInspectionType?.TemplateType.GetEnumDescription() ?? string.Empty);
            _inspection = _inspectionService.CurrentInspection;
        }

        /// <summary>
        /// Calculates the vehicle inspection outcome
        /// </summary>
        /// <returns>The awaitable task</returns>
        async Task CalculateVehicleInspectionOutcome()
        {
            // The status is reset to None so that an outcome from an earlier run cannot remain if
            // no step matches.
            _inspection.InspectionStatus = InspectionStatus.None;

            // Only failed results appear as keys, so steps with any other result type never affect
            // the outcome. A failed NotApplicable step still maps to Pass.
            var outcomeLookup = new Dictionary<(Criticality criticality, StepResultType resultType), InspectionStatus>
            {
                { (Criticality.Critical, StepResultType.Fail), InspectionStatus.FailCritical },
                { (Criticality.Major, StepResultType.Fail), InspectionStatus.PendingMajor },
                { (Criticality.Minor, StepResultType.Fail), InspectionStatus.PassMinor },
                { (Criticality.NotApplicable, StepResultType.Fail), InspectionStatus.Pass }
            };

            // Steps are sorted ascending by Criticality, and the first matching failure decides
            // the outcome. Which failure wins therefore depends on the numeric order of the
            // Criticality values. With failed Minor and Critical steps, the one whose value sorts
            // first sets the status.
            var orderedSteps = _inspection.Steps?.OrderBy(step => step.Criticality).ToList();

            if (orderedSteps != null)
            {
                foreach (var step in orderedSteps)
                {
                    // Steps whose criticality and result pair is not in the table are skipped. The
                    // loop stops at the first match.
                    if (outcomeLookup.TryGetValue((step.Criticality, step.ResultType), out var status))
                    {
                        _inspection.InspectionStatus = status;
                        break;
                    }
                }
            }

            // A null or empty step list, or a list with no matching failure, ends up here as None
            // and becomes Pass.
            if (_inspection.InspectionStatus == InspectionStatus.None)
            {
                _inspection.InspectionStatus = InspectionStatus.Pass;
            }

            _logger.LogInformation("Vehicle inspection outcome: " + _inspection.InspectionStatus.GetEnumDescription());
            // There is no asynchronous work, so the method returns a completed task to match the
            // awaited call in InitializeAsync.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Handles the vehicle inspection status change
        /// </summary>
        /// <returns>The awaitable task</returns>
        async Task OnInspectionStatusChanged()
        {
            // PassMinor and Pass share the informational alert. Any status not listed leaves
            // SummaryInspectionAlert unchanged, although after the calculation above the status is
            // never None.
            switch (_inspection.InspectionStatus)
            {
                case InspectionStatus.PassMinor:
                case InspectionStatus.Pass:
                    SummaryInspectionAlert = new AlertLabelModel
                    {
                        AlertText = _languageService.Translate("You're all set to hit the road - have a safe and enjoyable journey!"),
                        AlertType = AlertType.Info
                    };
                    break;
                case InspectionStatus.PendingMajor:
                    SummaryInspectionAlert = new AlertLabelModel
                    {
                        AlertText = _languageService.Translate("Pending review, contact your manager for approval before driving"),
                        AlertType = AlertType.Warning
                    };
                    break;
                case InspectionStatus.FailCritical:
                    SummaryInspectionAlert = new AlertLabelModel
                    {
                        AlertText = _languageService.Translate("Unsafe to operate, contact your manager immediately"),
                        AlertType = AlertType.Error
                    };
                    break;
            }

            // The badge is generated by the inspection service for every status, whether or not an
            // alert was set above.
            SummaryInspectionStatus = _inspectionService.GenerateInspectionStatusBadge(_inspection.InspectionStatus);

            await Task.CompletedTask;
        }
    }
}
