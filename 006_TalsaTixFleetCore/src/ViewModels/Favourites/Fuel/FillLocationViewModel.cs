/*
 * Backs a map screen for choosing one fill location. It receives a coordinate through Prepare,
 * lets the user change it by tapping the map or from the device position, and closes returning the
 * chosen coordinate. Each new point passes through the Location setter, which refreshes the pin
 * and stops further device-location requests, and then through UpdateLocationString, which looks
 * up its address via the asset manager. Device location is wanted only while no point is set and
 * the location permission is granted, so ShouldGetUserLocation combines a flag with
 * LocationStatus. The view model is also the single pin it shows, reporting the current Location's
 * coordinates.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel
{
    using System;
    using System.Threading.Tasks;
    using TalsaTix.Fleet.Common.Enums;
    using TalsaTix.Fleet.Common.Models;
    using TalsaTix.Fleet.Core.Platform.UserInteraction;
    using TalsaTix.Fleet.Core.Interfaces;
    using TalsaTix.Fleet.Core.Managers;
    using TalsaTix.Fleet.Core.ViewModels.Common;
    using TalsaTix.Fleet.Language;
    using TalsaTix.Fleet.Utilities.Platform.System;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;

    public partial class FillLocationViewModel : BaseViewModel<Coordinate, Coordinate>, IMapPinInfo
    {
        /// <summary>
        /// Set only through LocationStatus so that ShouldGetUserLocation and PermissionGranted,
        /// which both read it, get their change notifications.
        /// </summary>
        private PermissionResponse _locationStatus;
        private readonly ISystemConfiguration _platformCapabilities;
        private readonly ISystemActions _platformSystemActions;
        private readonly IAssetManager _assetManager;

        public FillLocationViewModel(ISystemConfiguration platformCapabilities, ISystemActions platformSystemActions, IAssetManager assetManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _platformCapabilities = platformCapabilities;
            _platformSystemActions = platformSystemActions;
            _assetManager = assetManager;
            NavbarTitle = LanguageResolver.FillLocation;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            // The Save button (id 1, left side) runs SaveLocationCommand, which looks up the
            // address and closes the screen with the result. The second entry is the shared back
            // button.
            var r = new MvxObservableCollection<AppBarButtonViewModel>
            {
                AppBarButtonViewModel.Create(1, AppBarButtonType.Save, AppBarButtonPosition.Left, LanguageResolver.Save, SaveLocationCommand),
                this.CreateBackButton()
            };
            return r;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // A point counts as set only when both coordinates are non-zero, so a point with
            // latitude or longitude exactly 0 asks for the device position instead. For example,
            // Prepare with null gives 0/0 and takes the else branch.
            if (Longitude != 0 && Latitude != 0)
            {
                // Reassigning Location raises the Pins change so the map draws the pin, and the
                // setter clears ShouldGetUserLocation.
                Location = new Coordinate(Latitude, Longitude);
            }
            else
            {
                ShouldGetUserLocation = true;
            }

            // Started without being awaited, so ViewAppearing returns at once. The scheduler from
            // the current synchronization context runs the permission check and its property
            // changes on the calling context rather than on a pool thread.
            Task.Factory.StartNew(CheckPermissionsAsync, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Called after each permission check, once LocationStatus has been updated. When it is
        /// null, the call is skipped.
        /// </summary>
        public Action OnPermissionsSet { get; set; }

        private async Task CheckPermissionsAsync()
        {
            var result = await UserInteraction.CheckPermission(PermissionRequest.NewRequest(Plugin.Permissions.Abstractions.Permission.Location,
                LanguageResolver.PermissionLocationRationale, LanguageResolver.PermissionLocationRationaleTitle,
                LanguageResolver.PermissionLocationSettings, LanguageResolver.PermissionLocationServicesTitle));
            // Setting LocationStatus re-raises ShouldGetUserLocation and PermissionGranted, so a
            // binding that waits on the flag re-evaluates once the answer arrives.
            LocationStatus = result[Plugin.Permissions.Abstractions.Permission.Location];
            OnPermissionsSet?.Invoke();
        }

        private Coordinate _location;
        public Coordinate Location
        {
            get => _location;
            set
            {
                // Notifying Pins makes the map rebind its pin, since Latitude and Longitude read
                // through Location.
                SetProperty(ref _location, value);
                RaisePropertyChanged(() => Pins);
                // Any assignment, null included, cancels the request for the device position.
                ShouldGetUserLocation = false;
            }
        }

        private string _locationString;
        public string LocationString
        {
            get => _locationString;
            set
            {
                _locationString = value;
                RaisePropertyChanged(() => LocationString);
            }
        }

        private bool _shouldGetUserLocation;
        public bool ShouldGetUserLocation
        {
            // The stored flag alone is not enough: any status other than Granted yields false. The
            // value turns true later if LocationStatus becomes Granted while the flag is still
            // set.
            get => _shouldGetUserLocation && LocationStatus == PermissionResponse.Granted;
            set
            {
                SetProperty(ref _shouldGetUserLocation, value);
                RaisePropertyChanged(() => Pins);
            }
        }

        public PermissionResponse LocationStatus
        {
            get => _locationStatus;
            set
            {
                SetProperty(ref _locationStatus, value);
                RaisePropertyChanged(() => ShouldGetUserLocation);
                RaisePropertyChanged(() => PermissionGranted);
            }
        }

        public bool PermissionGranted => LocationStatus == PermissionResponse.Granted;

        public MvxObservableCollection<IMapPinInfo> Pins
        {
            get
            {
                // A new collection is built on every read, holding just this view model as the one
                // pin.
                MvxObservableCollection<IMapPinInfo> r = new MvxObservableCollection<IMapPinInfo> { this };
                return r;
            }
        }

        public string Title => LanguageResolver.FillLocation;

        public string Description => "Fill Location";

        /// <summary>
        /// Zero when no Location is set, which ViewAppearing reads as no point chosen.
        /// </summary>
        public double Latitude => Location?.Latitude ?? 0.0;

        public double Longitude => Location?.Longitude ?? 0.0;

        public double Radius => 0.0;

        private IMvxCommand _saveLocationCommand;
        public IMvxCommand SaveLocationCommand => _saveLocationCommand ?? (_saveLocationCommand = new MvxAsyncCommand(SaveLocation));



        private IMvxCommand<Coordinate> onMapClickCommand;
        public IMvxCommand<Coordinate> OnMapClickCommand => onMapClickCommand ?? (onMapClickCommand = new MvxAsyncCommand<Coordinate>(OnMapClickAsync));

        private async Task OnMapClickAsync(Coordinate coordinate)
        {
            // The tapped point replaces Location before the address lookup, so the pin moves even
            // if the lookup is slow or returns nothing.
            Location = coordinate;
            await UpdateLocationString();
        }

        private IMvxCommand<Coordinate> onMyLocationUpdatedCommand;
        public IMvxCommand<Coordinate> OnMyLocationUpdatedCommand => onMyLocationUpdatedCommand ?? (onMyLocationUpdatedCommand = new MvxAsyncCommand<Coordinate>(OnMyLocationUpdatedAsync));

        private async Task OnMyLocationUpdatedAsync(Coordinate obj)
        {
            // After the first device position is applied, ShouldGetUserLocation reads false, so
            // later updates come only when the flag is set again.
            Location = obj;
            ShouldGetUserLocation = false;
            await UpdateLocationString();
        }

        public override void Prepare(Coordinate parameter)
        {
            base.Prepare(parameter);
            // A null parameter leaves Location null, so ViewAppearing falls back to asking for the
            // device position.
            Location = parameter;
        }

        public async Task UpdateLocationString()
        {
            // With no point there is nothing to look up, and both address values keep their
            // previous contents.
            if (Location != null)
            {
                // A failed lookup returns null (the manager handles the error), which leaves the
                // address empty.
                var location = await _assetManager.GetAddressByLocationAsync(Location.Latitude, Location.Longitude);
                // The address is stored on the coordinate as well as on this view model, so it
                // travels with the result returned on Save.
                Location.LocationString = location?.Address;
                LocationString = location?.Address;
            }
        }

        public async Task SaveLocation()
        {
            // Looked up again just before closing, so the returned coordinate carries the address
            // of its final position.
            await UpdateLocationString();
            if (Location != null)
            {
                Location.LocationString = LocationString;
            }
            // Location may still be null here, and in that case null is returned to the caller.
            await SelectCoordinateAsync(Location).ConfigureAwait(false);
        }

        private Task SelectCoordinateAsync(Coordinate coordinate)
        {
            // Closes this screen and hands the coordinate back as the navigation result to the
            // screen that opened it.
            return NavigationService.Close(this, coordinate);
        }
    }
}
