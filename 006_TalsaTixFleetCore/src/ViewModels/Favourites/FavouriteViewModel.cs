/*
 * Presents one favourite, either a vehicle or a driver, as a map annotation and detail card.
 * Prepare copies a FavouriteEntity into bindable properties, and their setters raise change
 * notifications; changes that alter the pin raise RedrawAnnotationIcon so the map view redraws it.
 * FetchPosition hands this instance to the position manager for updating, then re-raises the
 * position-related properties. Follow and trail state are coordinated through the messenger and
 * ParentMapViewModel. GetMapPinLabelString builds the pin text from the user's selected label
 * options, loading the associated favourite, asset and driver along the way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TMapViews.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;

namespace TalsaTix.Fleet.Core.ViewModels.Favourites
{
    public partial class FavouriteViewModel : BaseViewModel<FavouriteEntity>, IMapAnnotationViewModel, IBindingMapAnnotation
    {
        #region Backing Variables

        /// <summary>
        /// The managers are reached from several places: image URLs and pin labels use the asset
        /// manager, pin labels use the driver manager, and FetchPosition uses the position manager.
        /// </summary>
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly IPositionManager _positionManager;
        private readonly IUserSettings _userSettings;

        private AssetTypeEntity _assetType;
        private bool _positionNotAvailable;
        private bool _isSelected;
        private bool _isFollowed;
        private bool _isTrailActive;
        private long _favouriteId;
        private long _associatedId;
        private string _name;
        private long _siteId;
        private string _description;
        private string _associatedName;
        private string _lastSeen;
        private string _maxSpeed;
        private string _direction;
        private string _imageUrl;
        private string _ignitionStatus;
        private string _movementStatus;
        private string _statusImageUrl;
        private int _headingDegrees;
        private string _icon;
        private string _iconColor;
        private DateTime _timeStamp;
        private DateTime _timeFetched;
        private bool _isassociated;
        private bool _hasPosition;
        private I2DLocation _location;
        private string _fleetNumber;
        /// <summary>
        /// The starting value matches the unfollowed drawable that IsFollowed picks for false.
        /// </summary>
        private string _followDrawable = "ic_unfollow_white";
        /// <summary>
        /// Address starts empty rather than null, so a binding made before Prepare reads an empty
        /// string.
        /// </summary>
        private string _address = string.Empty;
        private bool _isTabsBeacon;
        private bool _isMbsPosition;
        private string _registrationNumber;
        private bool _isCommissioned;
        private long _subscriptionId;
        private string _subscriptionName;
        private bool _showSuspendedCard;

        #endregion

        /// <summary>
        /// Views subscribe to this interaction to redraw the pin. It is raised on every IsSelected
        /// and ImageUrl set, and on MovementStatus changes after its first value.
        /// </summary>
        public MvxInteraction RedrawAnnotationIcon { get; set; } = new MvxInteraction();

        #region Construction

        /// <summary>
        /// PermissionManager and SharedContext are base-class properties. The initial
        /// CanActivateUnit lookup means CanRegister has a permission value before the card is
        /// opened.
        /// </summary>
        public FavouriteViewModel(IAssetManager assetManager, IDriverManager driverManager, IPositionManager positionManager, IUserSettings userSettings, IPermissionManager permissionManager, ISharedContext sharedContext, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
            _driverManager = driverManager;
            _positionManager = positionManager;
            _userSettings = userSettings;

            PermissionManager = permissionManager;
            SharedContext = sharedContext;

            // initial platform permission (is updated on open)
            FetchPlatformPermission(CorePermissions.CanActivateUnit.Id);
        }

        /// <summary>
        /// Setting MovementStatus here also derives StatusImageUrl and IsMoving. AssociatedId,
        /// AssociatedName, TimeStamp and AssetType are not copied from the entity, so they keep
        /// their defaults until something else sets them. Location is a new Binding2DLocation built
        /// from the entity's longitude and latitude.
        /// </summary>
        public override void Prepare(FavouriteEntity parameter)
        {
            base.Prepare(parameter);

            var favourite = parameter;
            FavouriteId = favourite.Id;
            IsDriver = favourite.IsDriver;
            SiteId = favourite.SiteId;
            Name = favourite.Name;
            Description = favourite.Description;
            Address = favourite.Address;
            LastSeen = favourite.LastSeen;
            MaxSpeed = favourite.MaxSpeed;
            Direction = favourite.Direction;
            ImageUrl = favourite.ImageUrl;
            MovementStatus = favourite.MovementStatus;
            IgnitionStatus = favourite.IgnitionStatus;
            Icon = favourite.Icon;
            IconColor = favourite.IconColor;
            HasPosition = favourite.HasPosition;
            Location = new Binding2DLocation
            {
                Longitude = favourite.Longitude,
                Latitude = favourite.Latitude
            };
            FleetNumber = favourite.FleetNumber;
            RegistrationNo = favourite.RegistrationNo;
            IsTabsBeacon = favourite.IsTabsBeacon;
            IsMbsPosition = favourite.IsMbsPosition;
            IsCommissioned = favourite.IsCommissioned;
        }
        #endregion

        #region Bindable Properties

        /// <summary>
        /// In-memory reference to the parent's mapview model (shouldn't be bindable).
        /// </summary>
        public MapViewModel ParentMapViewModel { get; set; }

        public TripViewModel Trip { get; set; }

        public IMapAnnotationViewModel Instance => this;

        /// <summary>
        /// Both titles are translated on each read and depend on SharedContext.IsLight.
        /// </summary>
        public string AssetTitle => SharedContext.IsLight.ToTranslatedVehicleOrAssetText();
        public string DriverTitle => SharedContext.IsLight.ToTranslatedUserOrDriverText();

        /// <summary>
        /// The setter raises PositionNotAvailable and Instance rather than AssetType. Raising
        /// Instance makes bindings on the whole view model re-evaluate.
        /// </summary>
        public AssetTypeEntity AssetType
        {
            get => _assetType;
            set
            {
                _assetType = value;
                RaisePropertyChanged(() => PositionNotAvailable);
                RaisePropertyChanged(() => Instance);
            }
        }

        public bool PositionNotAvailable
        {
            get => _positionNotAvailable;
            set
            {
                _positionNotAvailable = value;
                RaisePropertyChanged(() => PositionNotAvailable);
            }
        }

        /// <summary>
        /// The redraw is raised on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                RedrawAnnotationIcon.Raise();
            }
        }

        /// <summary>
        /// FollowDrawable is derived here, so the follow icon always tracks this flag.
        /// </summary>
        public bool IsFollowed
        {
            get => _isFollowed;
            set
            {
                _isFollowed = value;
                FollowDrawable = _isFollowed ? "ic_follow_white" : "ic_unfollow_white";
                RaisePropertyChanged(() => IsFollowed);
            }
        }

        public string FollowDrawable
        {
            get => _followDrawable;
            set
            {
                _followDrawable = value;
                RaisePropertyChanged(() => FollowDrawable);
            }
        }

        /// <summary>
        /// This only acts on a real change. The parent map then gets this instance as the new
        /// active trail, or null when the trail is switched off.
        /// </summary>
        public void SetIsTrailActive(bool value)
        {
            if(IsTrailActive != value)
            {
                IsTrailActive = value;
                // when setting a new unit as active trail the old vm will set itself to false
                ParentMapViewModel?.SetActiveTrail(_isTrailActive ? this : null, true);
            }
        }

        /// <summary>
        /// SetProperty notifies only on change, but ActiveTrailDrawable is raised on every set.
        /// </summary>
        public bool IsTrailActive
        {
            get => _isTrailActive;
            set
            {
                SetProperty(ref _isTrailActive, value);
                RaisePropertyChanged(() => ActiveTrailDrawable);
            }
        }
        public string ActiveTrailDrawable => IsTrailActive ? "ic_map_trail_on" : "ic_map_trail_off";

        public bool IsDriver { get; set; }

        public long FavouriteId
        {
            get => _favouriteId;
            set
            {
                _favouriteId = value;
                RaisePropertyChanged(() => FavouriteId);
            }
        }

        public long AssociatedId
        {
            get => _associatedId;
            set
            {
                _associatedId = value;
                RaisePropertyChanged(() => AssociatedId);
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public long SiteId
        {
            get => _siteId;
            set
            {
                _siteId = value;
                RaisePropertyChanged(() => SiteId);
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public string AssociatedName
        {
            get => _associatedName;
            set
            {
                _associatedName = value;
                RaisePropertyChanged(() => AssociatedName);
            }
        }

        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                RaisePropertyChanged(() => Address);
            }
        }

        public string LastSeen
        {
            get => _lastSeen;
            set
            {
                _lastSeen = value;
                RaisePropertyChanged(() => LastSeen);
                RaisePropertyChanged(() => IsLastSeenVisible);
            }
        }
        /// <summary>
        /// This is computed from LastSeen, which is why the LastSeen setter raises it as well.
        /// </summary>
        public bool IsLastSeenVisible => !string.IsNullOrWhiteSpace(LastSeen);
        public string MaxSpeed
        {
            // Null or whitespace reads back as "----". Because of this, a vehicle's MaxSpeed pin
            // label shows "----" and never falls back to "N/A".
            get => !string.IsNullOrWhiteSpace(_maxSpeed) ? _maxSpeed : "----";
            set
            {
                _maxSpeed = value;
                RaisePropertyChanged(() => MaxSpeed);
            }
        }

        /// <summary>
        /// Direction e.g. "SOUTH WEST".
        /// </summary>
        public string Direction
        {
            // A null direction reads as an empty string, so bindings never receive null.
            get => _direction ?? "";
            set
            {
                _direction = value;
                RaisePropertyChanged(() => Direction);
            }
        }

        public string ImageUrl
        {
            // The full URL is rebuilt on every read from the stored value, the current auth token
            // and the asset manager's query string. A null stored value stays null.
            get => _imageUrl?.ToImageUrlString(_userSettings.AuthToken, _assetManager.GetImageQueryString());
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
                RedrawAnnotationIcon.Raise();
            }
        }

        /// <summary>
        /// Ignition status.
        /// </summary>
        public string IgnitionStatus
        {
            get => _ignitionStatus;
            set
            {
                _ignitionStatus = value;
                RaisePropertyChanged(() => IgnitionStatus);
            }
        }

        public string MovementStatus
        {
            get => _movementStatus;
            set {
                // The first assignment, made while the backing field is still null, does not
                // redraw the pin. Later assignments redraw only when SetProperty reports an actual
                // change.
                if (_movementStatus == null) {
                    SetProperty(ref _movementStatus, value);
                } else if(SetProperty(ref _movementStatus, value)) {
                    RedrawAnnotationIcon.Raise();
                }

                // Parsed names map to status images: GreenSpeed gives green, Parked gives grey and
                // Stopped gives orange. Any other parsed value, including numeric text that
                // Enum.TryParse also accepts, leaves StatusImageUrl unchanged. A null or
                // unparseable status clears it, and IsMoving is then left as it was.
                if (Enum.TryParse(_movementStatus, out MovingStatus statusEnum))
                {
                    switch (statusEnum)
                    {
                        case MovingStatus.GreenSpeed:
                            StatusImageUrl = "status_green";
                            break;
                        case MovingStatus.Parked:
                            StatusImageUrl = "status_grey";
                            break;
                        case MovingStatus.Stopped:
                            StatusImageUrl = "status_orange";
                            break;
                    }

                    IsMoving = statusEnum == MovingStatus.GreenSpeed;
                }
                else
                {
                    StatusImageUrl = null;
                }
            }
        }

        public string StatusImageUrl
        {
            get => _statusImageUrl;
            set
            {
                _statusImageUrl = value;
                RaisePropertyChanged(() => StatusImageUrl);
            }
        }

        /// <summary>
        /// IsMoving raises no notification of its own and is set only from MovementStatus.
        /// </summary>
        public bool IsMoving { get; set; }

        public int HeadingDegrees
        {
            get => _headingDegrees;
            set
            {
                _headingDegrees = value;
                RaisePropertyChanged(() => HeadingDegrees);
            }
        }

        public string Icon
        {
            get => _icon;
            set
            {
                _icon = value;
                RaisePropertyChanged(() => Icon);
            }
        }

        public string IconColor
        {
            get => _iconColor;
            set
            {
                _iconColor = value;
                RaisePropertyChanged(() => IconColor);
            }
        }

        public DateTime TimeStamp
        {
            get => _timeStamp;
            set
            {
                _timeStamp = value;
                RaisePropertyChanged(() => TimeStamp);
            }
        }

        public DateTime TimeFetched
        {
            get => _timeFetched;
            set
            {
                _timeFetched = value;
                RaisePropertyChanged(() => TimeFetched);
            }
        }

        public bool IsAssociated
        {
            get => _isassociated;
            set
            {
                _isassociated = value;
                RaisePropertyChanged(() => IsAssociated);
            }
        }

        public bool HasPosition
        {
            get => _hasPosition;
            set
            {
                _hasPosition = value;
                RaisePropertyChanged(() => HasPosition);
            }
        }

        public I2DLocation Location
        {
            get => _location;
            // Unlike most setters here, SetProperty notifies only when the reference actually
            // changes.
            set => SetProperty(ref _location, value);
        }

        public string FleetNumber
        {
            get => _fleetNumber;
            set
            {
                _fleetNumber = value;
                RaisePropertyChanged(() => FleetNumber);
            }
        }

        /// <summary>
        /// The asset glyph is derived from Icon on each read. The driver glyph comes from a fixed
        /// hex code.
        /// </summary>
        public string AssetIconCharacter => Icon.ConvertAssetIconToFontCharacter();
        public string DriverIconCharacter => "e628".HexToChar();

        public bool IsTabsBeacon
        {
            get => _isTabsBeacon;
            set
            {
                _isTabsBeacon = value;
                RaisePropertyChanged(() => IsTabsBeacon);
            }
        }

        public bool IsMbsPosition
        {
            get => _isMbsPosition;
            set
            {
                _isMbsPosition = value;
                RaisePropertyChanged(() => IsMbsPosition);
            }
        }

        public string RegistrationNo
        {
            get => _registrationNumber;
            set
            {
                _registrationNumber = value;
                RaisePropertyChanged(() => RegistrationNo);
            }
        }

        /// <summary>
        /// Tells us whether this favourite  is installed or not.
        /// </summary>
        public bool IsCommissioned
        {
            get => _isCommissioned;
            set
            {
                // CanRegister depends on this flag, so it is re-raised on every set.
                SetProperty(ref _isCommissioned, value);
                RaisePropertyChanged(nameof(CanRegister));
            }
        }

        public long SubscriptionId
        {
            get => _subscriptionId;
            set => SetProperty(ref _subscriptionId, value);
        }

        public string SubscriptionName
        {
            get => _subscriptionName;
            set => SetProperty(ref _subscriptionName, value);
        }

        /// <summary>
        /// Tells the card if it needs to show the card or hide it.
        /// </summary>
        public bool ShowSuspendedCard
        {
            get => _showSuspendedCard;
            set => SetProperty(ref _showSuspendedCard, value);
        }

        public string RegisterButtonText => LanguageResolver.RegisterDeviceButton;

        /// <summary>
        /// Registration is offered only for a vehicle favourite that is not yet commissioned and
        /// whose user holds the CanActivateUnit permission.
        /// </summary>
        public bool CanRegister => !IsCommissioned && Permissions[CorePermissions.CanActivateUnit.Id] && IsDriver == false;

        /// <summary>
        /// A permission update can arrive after construction, which is why CanRegister is re-raised
        /// when the CanActivateUnit result comes in.
        /// </summary>
        protected override void OnUpdatePermission(int permissionId, bool hasPermission)
        {
            base.OnUpdatePermission(permissionId, hasPermission);

            if(permissionId == CorePermissions.CanActivateUnit.Id)
            {
                RaisePropertyChanged(nameof(CanRegister));
            }
        }

        /// <summary>
        /// Position raises no change notification.
        /// </summary>
        public ExtendedPositionEntity Position { get; set; }
        #endregion
        #region Commands

        private MvxCommand _followCommand;
        private MvxCommand _toggleActiveTrailCommand;
        private IMvxAsyncCommand _registerDeviceCommand;
        private MvxAsyncCommand _notificationCommand;

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// share one instance.
        /// </summary>
        public ICommand FollowCommand => _followCommand = _followCommand ?? new MvxCommand(DoFollow);

        /// <summary>
        /// Toggles the trail through SetIsTrailActive so the parent map is informed, then asks the
        /// parent map to unselect the annotation.
        /// </summary>
        public IMvxCommand ToggleActiveTrailCommand => _toggleActiveTrailCommand = _toggleActiveTrailCommand ??
            new MvxCommand(() => {
                SetIsTrailActive(!IsTrailActive);
                ParentMapViewModel.UnselectAnnotation();             
            });
        

        public IMvxAsyncCommand RegisterDeviceCommand => _registerDeviceCommand ?? 
        (_registerDeviceCommand = new MvxAsyncCommand(RegisterDeviceAsync));
        /// <summary>
        /// The tuple passes this favourite's id together with true to CreateAssetViewModel.
        /// </summary>
        private Task RegisterDeviceAsync()
        {
            UserInteraction.Vibrate();
            return NavigationService.Navigate<CreateAssetViewModel, (long, bool)>((FavouriteId, true));
        }

        /// <summary>
        /// This requests the opposite of the current follow state through a MapFollowMessage and
        /// does not change IsFollowed itself. The icon only switches when IsFollowed is later
        /// assigned.
        /// </summary>
        private void DoFollow()
        {
            Messenger.Publish(new MapFollowMessage(this, !_isFollowed));
        }

        public ICommand NotificationCommand
          => _notificationCommand = _notificationCommand ?? new MvxAsyncCommand(OpenNotificationPageAsync);

        /// <summary>
        /// The rule is prefilled as a vehicle rule for this favourite alone, with empty driver and
        /// event lists, and is marked as opened from the map.
        /// </summary>
        private async Task OpenNotificationPageAsync()
        {
            var entity = new NotificationRuleEntity
            {
                AssetIds = new List<long> { FavouriteId },
                DriverIds = new List<long>(),
                EventIds = new List<long>(),
                RuleType = CoreEnums.NotificationRuleType.Vehicle.ToString(),
                NavigatingFromMap = true
            };

            await NavigationService.Navigate<NotificationRuleViewModel, NotificationRuleEntity>(entity);
        }

        /// <summary>
        /// Work runs on the thread pool. A fetch happens only when more than one minute has passed
        /// since TimeFetched. For example, a TimeFetched of 10:00:30 checked at 10:01:00 gives 0.5
        /// minutes, so nothing is fetched. The default TimeFetched is DateTime.MinValue, so the
        /// first call proceeds. mustFetch goes to the manager and does not bypass this check. This
        /// method never updates TimeFetched itself.
        /// </summary>
        public async Task FetchPosition(bool mustFetch = false)
        {
            // Don't fetch if already fetching
            if (IsFetchingPositions) return;

            await Task.Run(async () =>
            {
                // Don't fetch if less than 1 minute has passed. (use TimeFetched)
                if ((DateTime.Now - TimeFetched).TotalMinutes > 1)
                {
                    IsFetchingPositions = true;
                    try
                    {

                    // The manager receives this instance and updates it directly. The
                    // notifications that follow make bindings re-read the updated values.
                    await _positionManager.FetchLatestFavouritePosition(this, true, mustFetch);

                    RaisePropertyChanged(() => Location);
                    RaisePropertyChanged(() => TimeStamp);
                    RaisePropertyChanged(() => MovementStatus);
                    RaisePropertyChanged(() => IgnitionStatus);
                    RaisePropertyChanged(() => HeadingDegrees);
                    RaisePropertyChanged(() => Direction);
                    RaisePropertyChanged(() => Address);
                    }
                    finally
                    {
                        // The flag is cleared when the fetch ends, whether or not it succeeded.
                        IsFetchingPositions = false;
                    }
                    // HasFetched is set only after the try block completes. If the fetch throws,
                    // the exception propagates past this line, although the finally block still
                    // clears the fetching flag.
                    HasFetched = true;
                }
            });
        }

        #endregion

        /// <summary>
        /// The label is rebuilt on every read, including the lookups and loads in
        /// GetMapPinLabelString.
        /// </summary>
        public string MapPinLabel => GetMapPinLabelString();

        public string GetMapPinLabelString()
        {
            var labels = _userSettings.SelectedMapLabels;
            var result = new StringBuilder();
            var newItemText = string.Empty;

            if (labels != null)
            {
                // Sort reorders the settings list in place. Labels therefore appear in sorted
                // order rather than in the order they were selected.
                labels.Sort();

                // This looks up the favourite of the associated unit. For a driver, that record
                // supplies the vehicle's fleet number, registration and max speed. For a vehicle,
                // those fields come from this instance.
                FavouriteViewModel favourite = _assetManager.LoadFavouriteAsset(AssociatedId);
                // The ids swap roles by kind. For a driver, AssociatedId identifies the asset and
                // FavouriteId the driver; for a vehicle it is the reverse. Both loads are waited
                // on synchronously through Result, so the caller blocks until they finish.
                AssetEntity asset = Task.Run(() => _assetManager.LoadAsset(IsDriver ? AssociatedId : FavouriteId)).Result;
                DriverEntity driver = Task.Run(async () => await _driverManager.LoadDriver(IsDriver ? FavouriteId : AssociatedId)).Result;

                var count = 0;
                foreach (var label in labels)
                {
                    switch (label)
                    {
                        case AssetsLabelsOptions.Name:
                            newItemText = IsDriver ? AssociatedName : Name;
                            break;
                        // With no asset loaded, the text is empty, which later becomes "N/A".
                        case AssetsLabelsOptions.ThirdPartyId:
                            newItemText = asset?.FmVehicleId.ToString() ?? string.Empty;
                            break;
                        case AssetsLabelsOptions.FleetNo:
                            // For a driver, the vehicle-specific fields come from the associated
                            // favourite. If that favourite is null, the label falls back to "N/A".
                            newItemText = IsDriver ? favourite?.FleetNumber : FleetNumber;
                            break;
                        case AssetsLabelsOptions.ThirdPartyIdDriver:
                            newItemText = driver?.FmDriverId ?? string.Empty;
                            break;
                        case AssetsLabelsOptions.Driver:
                            newItemText = IsDriver ? Name : AssociatedName;
                            break;
                        case AssetsLabelsOptions.Registration:
                            newItemText = IsDriver ? favourite?.RegistrationNo : RegistrationNo;
                            break;
                        case AssetsLabelsOptions.MaxSpeed:
                            newItemText = IsDriver ? favourite?.MaxSpeed : MaxSpeed;
                            break;
                        // The Id option shows the loaded driver's employee number, for vehicles
                        // and drivers alike.
                        case AssetsLabelsOptions.Id:
                            newItemText = driver?.EmployeeNumber ?? string.Empty;
                            break;
                        // Ignition always comes from this instance, whatever its kind.
                        case AssetsLabelsOptions.Ignition:
                            newItemText = IgnitionStatus;
                            break;
                    }

                    // Null or empty values are shown as "N/A", so no position in the label is left
                    // blank.
                    if (string.IsNullOrEmpty(newItemText))
                    {
                        newItemText = "N/A";
                    }

                    result.Append(newItemText);
                    count++;
                    // A separator is inserted after every item except the last. With the labels
                    // Name and FleetNo, for example, the result is "Truck 7 - 42".
                    if (count < labels.Count)
                    {
                        result.Append(" - ");
                    }
                }
            }

            // When no labels are selected in settings, the result is an empty string.
            return result.ToString();
        }
    }
}
