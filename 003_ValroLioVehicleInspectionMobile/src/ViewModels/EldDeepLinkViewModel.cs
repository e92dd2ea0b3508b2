/*
 * Handles a deep link that names a vehicle by asset id, with optional trailer descriptions and a
 * requested inspection type, and turns it into a saved and selected vehicle and trailers before
 * routing the user onward. InitializeAsync waits until the vehicle list has come from the API,
 * either at once or through a one-shot VehicleRefreshCompleteMessage, and then calls
 * StartLinkAsync. StartLinkAsync finds the vehicle locally, creates an unmanaged one when offline,
 * or asks the vehicle service to fetch it with RefreshVehicle as the callback. InitializeData then
 * runs in a fixed order: save and select the vehicle, build the trailers, request templates, then
 * resume, discard or skip a partial inspection. _vehicle is the shared state that these later
 * steps read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValroLio.Mobile.Controls.Popups.Models;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels
{
    /// <summary>
    /// Shell navigation copies the query parameters with these names onto the matching properties
    /// before InitializeAsync reads them.
    /// </summary>
    [QueryProperty(nameof(AssetId), nameof(AssetId))]
    [QueryProperty(nameof(InspectionTypeParam), nameof(InspectionTypeParam))]
    [QueryProperty(nameof(TrailerDescriptions), nameof(TrailerDescriptions))]
    [QueryProperty(nameof(AssetDescription), nameof(AssetDescription))]
    public class EldDeepLinkViewModel : BaseViewModel
    {
        private readonly ILogger<EldDeepLinkViewModel> _logger;
        private readonly IVehicleService _vehicleService;
        private readonly ITrailerService _trailerService;
        private readonly IAssetSelectionService _assetSelectionService;
        private readonly IAssetService _assetService;
        private readonly IPopupService _popupService;
        private readonly INavigationService _navigationService;
        private readonly IInspectionService _inspectionService;
        private readonly ITemplateService _templateService;
        private readonly ILanguageService _languageService;
        private readonly IPreferences _preferences;
        private readonly ICoreContext _context;
        private readonly IUserAccountInfo _userAccountInfo;
        
        /// <summary>
        /// Set by LoadExistingInspection from stored preferences; the route is used when the user
        /// chooses to complete a partial inspection.
        /// </summary>
        private string _currentInspectionPageRoute;
        private bool _currentInspectionExpired;
        
        public EldDeepLinkViewModel(
            ILogger<EldDeepLinkViewModel> logger,
            IVehicleService vehicleService,
            ITrailerService trailerService,
            IAssetSelectionService assetSelectionService,
            IAssetService assetService,
            IPopupService popupService,
            INavigationService navigationService,
            IInspectionService inspectionService,
            ITemplateService templateService,
            ILanguageService languageService,
            IPreferences preferences,
            ICoreContext context,
            IUserAccountInfo userAccountInfo)
        {
            _logger = logger;
            _vehicleService = vehicleService;
            _trailerService = trailerService;
            _assetSelectionService = assetSelectionService;
            _assetService = assetService;
            _popupService = popupService;
            _navigationService = navigationService;
            _inspectionService = inspectionService;
            _templateService = templateService;
            _languageService = languageService;
            _preferences = preferences;
            _context = context;
            _userAccountInfo = userAccountInfo;
        }

        #region Public Properties

        /// <summary>
        /// The same id is used to look up the vehicle, to select it, to request templates and to
        /// compare against the stored inspection asset.
        /// </summary>
        public long AssetId { get; set; }
        public InspectionType InspectionType { get; set; }
        
        // "TPD 224 | TPD 225"
        public string TrailerDescriptions { get; set; }
        
        /// <summary>
        /// Copied onto the vehicle and onto trailers created offline as their requested inspection
        /// type.
        /// </summary>
        public int InspectionTypeParam { get; set; }
        
        /// <summary>
        /// Used only when the vehicle has to be created offline as an unmanaged vehicle.
        /// </summary>
        public string AssetDescription { get; set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// Stays null until StartLinkAsync or RefreshVehicle sets it; InitializeVehicle and
        /// InitializeTrailers dereference it, so InitializeData must run only after it is assigned.
        /// </summary>
        private VehicleModel _vehicle;
        private List<TrailerModel> _trailers;

        #endregion
        
        #region Methods

        public override async Task InitializeAsync()
        {
            IsBusy = true;
            
            try
            {
                if (_vehicleService.VehiclesRetrievedFromApi)
                {
                    await StartLinkAsync();
                    
                    return;
                }

                // Unregistering first lets InitializeAsync run again without a second registration
                // for the same message type, which WeakReferenceMessenger rejects.
                WeakReferenceMessenger.Default.Unregister<VehicleRefreshCompleteMessage>(this);
                WeakReferenceMessenger.Default.Register<VehicleRefreshCompleteMessage>(this, async (r, e) =>
                {
                    // Unregistering inside the handler makes it fire once. The outer catch does
                    // not cover this handler, because it runs after InitializeAsync has returned;
                    // StartLinkAsync has its own catch.
                    WeakReferenceMessenger.Default.Unregister<VehicleRefreshCompleteMessage>(r);
                    await StartLinkAsync();
                });
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "Exception occurred in EldDeepLinkViewModel - InitializeAsync");
                await _navigationService.GoToAsync("//SignInPage/AccountSelectionPage/DashboardPage");
            }
            finally 
            {
                // IsBusy is cleared even while the link is still waiting for the refresh message;
                // StartLinkAsync sets it again when it runs.
                IsBusy = false;
            }
        }

        private async Task StartLinkAsync()
        {
            try
            {
                IsBusy = true;
                
                _vehicle = await _vehicleService.GetVehicleByAssetId(AssetId);
                
                // Vehicle is not posted to this device before
                if (_vehicle == null)
                {
                    // Organisation id comes from the first driver of the selected account, or 0
                    // when there are no drivers; only the driver lookup is null-guarded.
                    var organisationId = _userAccountInfo.SelectedAccount.Drivers.FirstOrDefault()?.OrganisationGroupId ?? 0;

                    _logger.LogInformation($"Vehicle with assetId: {AssetId}, orgId {organisationId} was not found. " +
                        $"_context.IsConnected {_context.IsConnected}");
                 
                    // Offline
                    if(!_context.IsConnected)
                    {
                        // The second element of the returned tuple is discarded here.
                        var (customAssetTypeUnmanaged, _) = await _vehicleService.CreateUnmanagedVehicle(AssetDescription, organisationId, AssetId);
                 
                        _vehicle = customAssetTypeUnmanaged;
                        await InitializeData();
                    }
                    // Online -> Refresh the vehicle
                    else
                    {
                        // Not awaited. RefreshVehicle runs InitializeData when the vehicle
                        // arrives, and if it arrives as null nothing further happens, including no
                        // navigation.
                        _vehicleService.GetVehicleById(organisationId, AssetId, RefreshVehicle, null, true);
                    }
                    
                    // Returning here keeps InitializeData from running a second time in addition
                    // to the offline or callback path.
                    return;
                }
                
                await InitializeData();
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "Exception occurred in EldDeepLinkViewModel - StartLinkAsync");
                await _navigationService.GoToAsync("//SignInPage/AccountSelectionPage/DashboardPage");
            }
            finally 
            {
                IsBusy = false;
            }

            await Task.CompletedTask;
        }

        private async Task InitializeData()
        {
            // Marks the inspection as external before any vehicle, trailer or template work
            // starts.
            _inspectionService.SetExternalInspection(true);
            
            await InitializeVehicle();
            await InitializeTrailers();
            await LoadDataFromApiAsync();
            await LoadExistingInspection();
        }

        private async Task LoadDataFromApiAsync()
        {
            try
            {
                // Templates arrive later through RefreshData, so this try only catches exceptions
                // thrown while the request is being made.
                _templateService.GetTemplates(AssetId, RefreshData);
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex.Message);
                await _navigationService.GoToAsync("//SignInPage/AccountSelectionPage/DashboardPage");
            }
        }

        private void RefreshData(List<TemplateModel> data)
        {
            // The callback's list is spread into a new list before it is stored as the current
            // templates.
            _templateService.CurrentInspectionTemplates = [..data];
        }
        
        private async Task RefreshVehicle(VehicleModel vehicle)
        {
            if (vehicle == null)
            {
                return;
            }

            _vehicle = vehicle;
            await InitializeData();
        }

        private async Task LoadExistingInspection()
        {
            _inspectionService.LoadCurrentInspectionAsset();

            // An inspection stored for a different asset is cleared, so it cannot be resumed under
            // this link.
            if(_inspectionService.CurrentInspectionAsset != null && AssetId != _inspectionService.CurrentInspectionAsset.AssetId)
            {
                _inspectionService.ClearCurrentInspection();
            }

            var currentInspectionStart = _preferences.TryGetLocalStorage<DateTime>("CurrentInspectionStart");

            // A default DateTime means that no inspection start was stored.
            var currentInspectionRecorded = currentInspectionStart != default(DateTime);
            // For example, a start 25 hours ago gives 25 ≥ 24, so it is expired, while 23.5 hours
            // is not. A missing start is also counted as expired, but that value is only consulted
            // when a start was recorded.
            _currentInspectionExpired = (DateTime.UtcNow - currentInspectionStart).TotalHours >= 24.0;
            _currentInspectionPageRoute = _preferences.TryGetLocalStorage<string>("CurrentInspectionPageRoute");

            if(currentInspectionRecorded)
            {
                if (_currentInspectionExpired)
                {
                    await Task.Delay(600);
                    _inspectionService.ClearCurrentInspection();
                    await _navigationService.GoToAsync("//SignInPage/AccountSelectionPage/DashboardPage");
                    return;                    
                }
                
                // The Complete button maps to Yes. Discard, or any other result including
                // dismissing the popup, falls through to the discard branch.
                var result = await _popupService.Confirmation(
                    _languageService.Translate(
                        "You have not submitted your last inspection record for AssetDescription, RegistrationNumber. Do you want to Discard the partial record and continue with a new inspection, or Complete the partial inspection?"),
                    _languageService.Translate("Notice"), _languageService.Translate("Complete"),
                    _languageService.Translate("Discard"), dismissible: true);
                
                if(result == ConfirmationResult.Yes)
                {
                    await Task.Delay(600);
                    _inspectionService.LoadCurrentInspection();
                    await _inspectionService.NavigateToCurrentInspectionPage(_currentInspectionPageRoute);
                }
                else
                {
                    await Task.Delay(600);
                    _inspectionService.ClearCurrentInspection();
                    await _navigationService.GoToAsync ("//SignInPage/AccountSelectionPage/DashboardPage");
                }
            } 
            else
            {
                // When no partial inspection is recorded, the current inspection is still loaded
                // before the user goes to the dashboard.
                await Task.Delay(600);
                _inspectionService.LoadCurrentInspection();
                await _navigationService.GoToAsync("//SignInPage/AccountSelectionPage/DashboardPage");
            }
        }

        private async Task InitializeVehicle()
        {
            // The previous vehicle id must be read before ClearPreviousSelectedAssets resets it,
            // so that its history entry can be dropped.
            var prevAssetId = _assetSelectionService.GetSelectedVehicleId();

            _vehicle.LastUsed = DateTime.UtcNow;
            _vehicle.RequestedInspectionType = InspectionTypeParam;
                    
            _inspectionService.InspectionHistoryPerAsset.Remove(prevAssetId);
            
            WeakReferenceMessenger.Default.Send(new InspectionHistoryMessage(false, false));     
            
            // Clears the trailers too. InitializeTrailers runs after this, so its new selection is
            // not wiped; reversing the order would lose it.
            ClearPreviousSelectedAssets();

            // The vehicle is saved with the new LastUsed and requested type before it becomes the
            // selected vehicle.
            await _assetService.Vehicles.SaveVehicle(_vehicle);
            _assetSelectionService.SetSelectedVehicle(AssetId);
        }

        private async Task InitializeTrailers()
        {
            // With no descriptions, the trailer selection stays empty from
            // ClearPreviousSelectedAssets and _trailers keeps any earlier value.
            if (TrailerDescriptions != null)
            {
                _trailers = new List<TrailerModel>();

                // For example, "TPD 224 | TPD 225" splits into "TPD 224 " and " TPD 225", which
                // are trimmed to "TPD 224" and "TPD 225". Empty segments such as the middle of
                // "A||B" are dropped.
                var descriptions = TrailerDescriptions.Split('|', StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToList();

                foreach (var description in descriptions)
                {
                    // Each description becomes an unmanaged trailer in the vehicle's organisation.
                    var (trailer, wasOnline ) = await _trailerService.CreateUnmanagedTrailer(description, _vehicle.OrganisationId);

                    // Online trailers have their history entry removed and LastUsed stamped.
                    // Offline trailers instead get the requested inspection type.
                    if (wasOnline)
                    {
                        _inspectionService.InspectionHistoryPerAsset.Remove(trailer.AssetId);
                        trailer.LastUsed = DateTime.UtcNow;
                    }
                    else
                    {
                        trailer.RequestedInspectionType = InspectionTypeParam;
                    }

                    _trailers.Add(trailer);
                }

                // The trailer ids keep the same order as the descriptions in the link.
                var trailerIds = _trailers.AsEnumerable().Select(x => x.AssetId).ToList();

                _assetSelectionService.SetSelectedTrailers(trailerIds);
            }
        }

        private void ClearPreviousSelectedAssets()
        {
            // A vehicle id of 0 and an empty trailer list reset the selection.
            _assetSelectionService.SetSelectedVehicle(0);
            _assetSelectionService.SetSelectedTrailers(new List<long>());
        }
        
        #endregion
    }
}
