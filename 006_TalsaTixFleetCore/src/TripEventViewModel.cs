/*
 * Represents one event recorded on a trip as a bindable item that both the map (as an annotation
 * pin) and the trip event list display. Setters store the raw server values and raise change
 * notifications. Read-only properties such as StartTime, EventAddress and the icon names are
 * derived from the backing fields on each read and raise no notifications of their own. Media
 * presence depends only on PhotoID and VideoID being non-null, and video takes precedence over
 * photo throughout. ShowMediaCommand opens the video or driver image screen, and it does nothing
 * until ParentTrip has been assigned, which TripEventsViewModel does only for events that carry
 * media.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TMapViews.Models;
using Utility = TalsaTix.Fleet.Utilities.Utility;

namespace TalsaTix.Fleet.Core
{
    public class TripEventViewModel : BaseViewModel, IMapAnnotationViewModel, IBindingMapAnnotation, ITripDataModel
    {
        ITimeFormatUtil _timeFormatUtil;
        IDriverManager _driverManager;
        IUserSettings _userSettings;

        /// <summary>
        /// Raised on every write to IsSelected so the map view can redraw this pin's icon for the
        /// new selection state; the interaction carries no payload.
        /// </summary>
        public MvxInteraction RedrawAnnotationIcon { get; set; } = new MvxInteraction();

        /// <summary>
        /// The time formatter and user settings are used by every date property and by ShowMedia,
        /// while the driver manager is used only by the driver image branch of ShowMedia.
        /// </summary>
        public TripEventViewModel(ITimeFormatUtil timeFormatUtil, IDriverManager driverManager, IUserSettings userSettings, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _timeFormatUtil = timeFormatUtil;
            _driverManager = driverManager;

            _userSettings = userSettings;
        }

        public long CurrentPositionId { get; set; }

        public string MovementPeriodStart { get; set; }
        public string MovementPeriodEnd { get; set; }
        public List<int> MovementDays { get; set; }

        public CoreEnums.ServerSideEventType ServerSideEventType { get; set; }
        public CoreEnums.LibraryEventType LibraryEventType { get; set; }
        public bool IsServerSideEvent { get; set; } = false;
        public CoreConstants.ProviderType VideoProviderType { get; set; }
        /// <summary>
        /// Always Event, so the map treats every instance of this class as an event pin.
        /// </summary>
        public PinType PinType => PinType.Event;

        public MapViewModel ParentMapViewModel { get; set; } = null;
        public ModelZonedDateTime StartDate { get; set; }

        public long FavouriteId { get; set; }

        #region Annotation
        bool hideEventValues = false;
        /// <summary>
        /// Writing this also sets ShowEventValues to the opposite value, so bindings can use either
        /// flag. Writing ShowEventValues directly does not update this one, so the two stay
        /// opposite only while changes go through here.
        /// </summary>
        public bool HideEventValues
        {
            get => hideEventValues;
            set
            {
                hideEventValues = value;
                ShowEventValues = !value;

                RaisePropertyChanged(() => HideEventValues);
            }
        }

        bool showEventValues;
        public bool ShowEventValues
        {
            get => showEventValues;
            set
            {
                showEventValues = value;
                RaisePropertyChanged(() => ShowEventValues);
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private string _asset;
        public string Asset
        {
            get => _asset;
            set
            {
                _asset = value;
                RaisePropertyChanged(() => Asset);
            }
        }

        private string _driver;
        public string Driver
        {
            get => _driver;
            set
            {
                _driver = value;
                RaisePropertyChanged(() => Driver);
            }
        }

        private string _imageUrl;
        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        private string _driverImageUrl;
        public string DriverImageUrl
        {
            get => _driverImageUrl;
            set
            {
                _driverImageUrl = value;
                RaisePropertyChanged(() => DriverImageUrl);
            }
        }

        private string _movementStatus;
        public string MovementStatus
        {
            get => _movementStatus;
            set
            {
                _movementStatus = value;
                RaisePropertyChanged(() => MovementStatus);
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);

                // Fires on every write, even when the value is unchanged, so each assignment
                // triggers a pin redraw.
                RedrawAnnotationIcon.Raise();
            }
        }
        #endregion

        #region Event Data
        private long _eventId;
        public long EventId
        {
            get => _eventId;
            set
            {
                _eventId = value;
                RaisePropertyChanged(() => EventId);
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        private string _duration;
        public string Duration
        {
            get => _duration;
            set
            {
                _duration = value;
                RaisePropertyChanged(() => Duration);
            }
        }

        private string _returnedValue;
        public string ReturnedValue
        {
            get => _returnedValue;
            set
            {
                _returnedValue = value;
                RaisePropertyChanged(() => ReturnedValue);
            }
        }

        private long _tripId;
        public long TripId
        {
            get => _tripId;
            set
            {
                _tripId = value;
                RaisePropertyChanged(() => TripId);
            }
        }

        private string _startTimeIsoDtStr;
        public string StartTimeIsoDTStr
        {
            get => _startTimeIsoDtStr;
            set
            {
                _startTimeIsoDtStr = value;
                RaisePropertyChanged(() => StartTimeIsoDTStr);
            }
        }

        private string _startTimeTzShortCode;
        public string StartTimeTZShortCode
        {
            get => _startTimeTzShortCode;
            set
            {
                _startTimeTzShortCode = value;
                RaisePropertyChanged(() => StartTimeTZShortCode);
            }
        }

        private string _startTimeUtcIsoDtStr;
        public string StartTimeUtcIsoDTStr
        {
            get => _startTimeUtcIsoDtStr;
            set
            {
                _startTimeUtcIsoDtStr = value;
                RaisePropertyChanged(() => StartTimeUtcIsoDTStr);
            }
        }

        /// <summary>
        /// Formats the local start time string in the user's chosen language culture and appends
        /// the time zone short code. It is computed on each read, and, like EventTime and EndTime,
        /// it gets no change notification when StartTimeIsoDTStr or StartTimeTZShortCode change.
        /// </summary>
        public string StartTime => $"{Utility.ToCultureDateString(_startTimeIsoDtStr, _timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))} {_startTimeTzShortCode}";

        public string EventTimeLabel => LanguageResolver.Time;
        /// <summary>
        /// Uses the same local start string as StartTime, but through the trip time formatter and
        /// without the zone code.
        /// </summary>
        public string EventTime => Utility.ToTripTimeString(_startTimeIsoDtStr, _timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse));

        private string _endTimeIsoDtStr;
        public string EndTimeIsoDTStr
        {
            get => _endTimeIsoDtStr;
            set
            {
                _endTimeIsoDtStr = value;
                RaisePropertyChanged(() => EndTimeIsoDTStr);
            }
        }

        private string _endTimeTzShortCode;
        public string EndTimeTZShortCode
        {
            get => _endTimeTzShortCode;
            set
            {
                _endTimeTzShortCode = value;
                RaisePropertyChanged(() => EndTimeTZShortCode);
            }
        }

        private string _endTimeUtcIsoDtStr;
        public string EndTimeUtcIsoDTStr
        {
            get => _endTimeUtcIsoDtStr;
            set
            {
                _endTimeUtcIsoDtStr = value;
                RaisePropertyChanged(() => EndTimeUtcIsoDTStr);
            }
        }

        /// <summary>
        /// Built the same way as StartTime, but from the end time fields.
        /// </summary>
        public string EndTime => $"{Utility.ToCultureDateString(_endTimeIsoDtStr, _timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))} {_endTimeTzShortCode}";

        private bool _hasPosition;
        public bool HasPosition
        {
            get => _hasPosition;
            set
            {
                _hasPosition = value;
                RaisePropertyChanged(() => HasPosition);
            }
        }

        /// <summary>
        /// Uses SetProperty, so unlike the other setters here it raises a notification only when
        /// the value actually changes.
        /// </summary>
        private I2DLocation _location;
        public I2DLocation Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        private string _locationName;
        public string LocationName
        {
            get => _locationName;
            set
            {
                _locationName = value;
                RaisePropertyChanged(() => LocationName);
            }
        }

        private string _reverseGeo;
        public string ReverseGeo
        {
            get => _reverseGeo;
            set
            {
                _reverseGeo = value;
                RaisePropertyChanged(() => ReverseGeo);
            }
        }

        private string _photoID;
        public string PhotoID
        {
            get => _photoID;
            set
            {
                _photoID = value;
                RaisePropertyChanged(() => PhotoID);
            }
        }

        private string _videoID;
        public string VideoID
        {
            get => _videoID;
            set
            {
                _videoID = value;
                RaisePropertyChanged(() => VideoID);
            }
        }

        /// <summary>
        /// A non-null ID counts as media even when it is empty, so an empty string still enables
        /// the media button. HasNoMedia is true only when both IDs are null.
        /// </summary>
        public bool HasDriverImage => PhotoID != null;
        public bool HasVideo => VideoID != null;
        public bool HasNoMedia => ((!HasVideo) && (!HasDriverImage));

        public List<EventVideoLink> VideoUrls { get; set; }

        /// <summary>
        /// Video wins over photo: an event with both IDs shows the video icon, and an event with
        /// neither falls back to the plain event icon.
        /// </summary>
        public string iOSEventIcon
        {
            get
            {
                string icon = "Images/icon_event.png";
                if (HasVideo)
                    icon = "Images/icon_video.png";
                else if (HasDriverImage)
                    icon = "Images/icon_photo.png";

                return icon;
            }
        }

        /// <summary>
        /// Uses the same precedence as iOSEventIcon, but returns an empty string when the event has
        /// no media, so no button image is named.
        /// </summary>
        public string iOSEventButtonIcon
        {
            get
            {
                string icon = "";
                if (HasVideo)
                    icon = "Images/icon_video_green.png";
                else if (HasDriverImage)
                    icon = "Images/icon_photo_green.png";

                return icon;
            }
        }

        /// <summary>
        /// Follows the same video-before-photo order; with no media the text is empty.
        /// </summary>
        public string EventMediaButtonText
        {
            get
            {
                string result = "";

                if (HasVideo)
                    result = PlayVideoText;
                else if (HasDriverImage)
                    result = ShowImageText;

                return result;
            }
        }

        /// <summary>
        /// Picks the first available form: LocationName followed by ReverseGeo (for example "Depot"
        /// and "Main St" give "Depot Main St"), else ReverseGeo alone, else the localized
        /// no-address text. When LocationName is set and ReverseGeo is null, the result keeps a
        /// trailing space. TripEventsViewModel also matches search text against this value.
        /// </summary>
        public string EventAddress => !string.IsNullOrEmpty(_locationName) ? $"{_locationName} {_reverseGeo}" : !string.IsNullOrEmpty(_reverseGeo) ? _reverseGeo : LanguageResolver.NoAddress;

        private MapTripOption _mapTripOption;
        public MapTripOption MapTripOption
        {
            get => _mapTripOption;
            set
            {
                _mapTripOption = value;
                RaisePropertyChanged(() => MapTripOption);
            }
        }

        /// <summary>
        /// SharedContext.IsLight switches the label between the user wording and the driver
        /// wording.
        /// </summary>
        public string DriverTitle => SharedContext.IsLight ? LanguageResolver.User : LanguageResolver.Driver;
        
        public string EventTitle => LanguageResolver.EventName;
        public string EventValueTitle => LanguageResolver.EventValue;
        public string EventDateTitle => LanguageResolver.EventDate;
        public string EventLocationTitle => LanguageResolver.EventLocation;

        private bool _isFollowed;
        public bool IsFollowed { get => _isFollowed; set => _isFollowed = value; }

        private FavouriteViewModel _favourite;
        public FavouriteViewModel Favourite { get => _favourite; set => _favourite = value; }

        public string NotificationId { get; set; }

        /// <summary>
        /// Localization property for play video
        /// </summary>
        public string PlayVideoText => LanguageResolver.ReplayVideo;

        /// <summary>
        /// Localization property for show image
        /// </summary>
        public string ShowImageText => LanguageResolver.DriverImage;

        /// <summary>
        /// Ignores null, so once a trip is attached it cannot be cleared through this setter.
        /// ShowMedia reads the backing field and exits while it is still null.
        /// </summary>
        private TripViewModel _parentTrip;
        public TripViewModel ParentTrip
        {
            get => _parentTrip;
            set
            {
                if (value != null)
                {
                    _parentTrip = value;
                    RaisePropertyChanged(() => ParentTrip);
                }
            }
        }

        private bool _isMbsPosition;

        public bool IsMbsPosition
        {
            get => _isMbsPosition;
            set => _isMbsPosition = value;
        }

        #endregion

        /// <summary>
        /// Created once on first read and reused afterwards, so every binding shares the same
        /// command instance.
        /// </summary>
        MvxAsyncCommand _showMediaCommand;
        public ICommand ShowMediaCommand
        {
            get
            {
                _showMediaCommand = _showMediaCommand ?? new MvxAsyncCommand(ShowMedia);
                return _showMediaCommand;
            }
        }

        public TripViewModel Trip { get; set; }

        /// <summary>
        /// Runs the media navigation inside Task.Run and takes one branch: the video screen if
        /// VideoID is set, otherwise the driver image screen if PhotoID is set. With neither ID
        /// set, nothing happens.
        /// </summary>
        async Task ShowMedia()
        {
            await Task.Run(async () =>
            {
                if (_parentTrip == null)
                    return;

                if (HasVideo)
                {
                    // The EventVideos parameter is built from this event's data, and its time and
                    // trip fields are then overwritten below.
                    EventVideos eventVideos = this.MapEventVideos<EventVideos>();
                    var time = Utility.ToEventVideoTime(StartTimeIsoDTStr, _timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse));
                    // The display label shows the formatted time with the zone code in
                    // parentheses, while the file field keeps only the trimmed time text.
                    eventVideos.TripEventTime = $"{time} ({StartTimeTZShortCode})";
                    eventVideos.EventTimeVideoFile = time.Trim();
                    // The trip ID comes from the attached parent trip, not from this event's own
                    // TripId.
                    eventVideos.TripId = _parentTrip.TripId;
                    await NavigationService.Navigate<EventVideosViewModel, EventVideos>(eventVideos);
                }
                else if (HasDriverImage)
                {
                    var tripInfo = _parentTrip.MapDriverImage<DriverImage>();
                    tripInfo.DriverImageUrl = DriverImageUrl;

                    // The driver is looked up by the parent trip's DriverId. When no driver is
                    // returned, ShortDriverId keeps whatever value the mapping produced.
                    var driver = await _driverManager.LoadDriver(_parentTrip.DriverId);
                    if (driver != null)
                        tripInfo.ShortDriverId = !string.IsNullOrEmpty(driver.FmDriverId) && short.TryParse(driver.FmDriverId, out var shortDriverId) ? shortDriverId : short.Parse("0");

                    await NavigationService.Navigate<DriverImageViewModel, DriverImage>(tripInfo);
                }
            });
        }
    }
}
