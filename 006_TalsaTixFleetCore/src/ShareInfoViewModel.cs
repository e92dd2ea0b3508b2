/*
 * Builds the subject and plain-text body of a share email for a vehicle/asset position, a driver
 * position, a trip, a sub-trip or a trip event, and exposes them as bindable properties.
 * GenerateEmailContent is the only entry point that prepares state. It loads the selected
 * organisation, stores the MapParameter, resolves the favourite and position, then picks one
 * Compose method from the share and content types. Each Compose method reads that shared state and
 * sets Subject and Body. A public Compose method called alone needs _selectedOrg, FavouriteVM and
 * ShareInfo already set, or it throws on their members.
 */
using MvvmCross.Logging;
using MvvmCross.Navigation;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using System;
using System.Globalization;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Data.Settings;
using System.Threading.Tasks;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Core.Helpers.Interfaces;

namespace TalsaTix.Fleet.Core
{
    public partial class ShareInfoViewModel : BaseViewModel
    {
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly IOrganisationManager _orgManager;
        private readonly ISharedContext _sharedContext;
        private readonly ITimeFormatUtil _timeFormatUtil;
        /// <summary>
        /// Organisation whose Name starts every subject line; set at the start of
        /// GenerateEmailContent.
        /// </summary>
        private OrganisationEntity _selectedOrg;
        /// <summary>
        /// Position shown in asset and driver emails; null when neither the parameter nor the
        /// favourite supplies one, which turns the time, address and speed into "n/a".
        /// </summary>
        private ExtendedPositionEntity _position;
        /// <summary>
        /// Backing field for ShareInfo; the Compose methods read it directly or through the
        /// property, which return the same object.
        /// </summary>
        private MapParameter _shareInfo;
        private string _subject;
        private string _body;
        private string _attachment;
        private string _receivers;
        private string _copyReceivers;
        private readonly IUserSettings _userSettings;

        public ShareInfoViewModel(IAssetManager assetManager, IDriverManager driverManager, IOrganisationManager orgManager, Utilities.ITimeFormatUtil timeFormatUtil, ISharedContext sharedContext, IUserSettings userSettings, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
            _driverManager = driverManager;
            _orgManager = orgManager;
            _sharedContext = sharedContext;
            _timeFormatUtil = timeFormatUtil;
            _userSettings = userSettings;
        }

        /// <summary>
        /// main method to create the email contents
        /// </summary>
        public async Task GenerateEmailContent(MapParameter mapObject)
        {
            // Awaited first because every Compose method reads _selectedOrg.Name.
            // ConfigureAwait(false) means the rest of the method, including the property-changed
            // notifications, need not resume on the caller's context.
            _selectedOrg = await _orgManager.LoadSelectedOrganisation().ConfigureAwait(false);

            // Must be assigned before GetFavouriteAndPosition, which reads _shareInfo to pick the
            // driver or asset lookup.
            ShareInfo = mapObject;
            if (ShareInfo.SelectedTrip != null)
            {
                // Copying the trip's associated name here lets ComposeAssetDriverHeading show it
                // instead of the "no associated" fallback text.
                ShareInfo.AssociatedName = ShareInfo.SelectedTrip.AssociatedName;
            }
            GetFavouriteAndPosition();
            Attachment = _shareInfo.Attachment;

            // A MapShareType with no case here leaves Subject and Body with their previous values.
            switch (_shareInfo.MapShareType)
            {
                case MapShareType.CurrentPosition:
                    if (_shareInfo.IsDriver)
                    {
                        ComposeEmailForDriver();
                    }
                    else
                    {
                        ComposeEmailForAsset();
                    }
                    break;
                case MapShareType.Trip:
                    // SubTrips content carries a SubTripViewModel, and other trip content a
                    // TripViewModel. Each Compose method casts SelectedTrip to its own type.
                    if (_shareInfo.MapContentType == MapContentType.SubTrips)
                    {
                        ComposeEmailForSubTrip();
                    }
                    else
                    {
                        ComposeEmailForTrip();
                    }
                    break;
                case MapShareType.TripEvent:
                    ComposeEmailForTripEvent();
                    break;
            }
        }

        public FavouriteViewModel FavouriteVM { get; set; }

        public MapParameter ShareInfo
        {
            get
            {
                return _shareInfo;
            }
            set
            {
                _shareInfo = value;
                RaisePropertyChanged(() => ShareInfo);
            }
        }

        public string Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                RaisePropertyChanged(() => Subject);
            }
        }
        public string Body
        {
            get { return _body; }
            set
            {
                _body = value;
                RaisePropertyChanged(() => Body);
            }
        }
        public string Attachment
        {
            get { return _attachment; }
            set
            {
                _attachment = value;
                RaisePropertyChanged(() => Attachment);
            }
        }
        public string Receivers
        {
            get { return _receivers; }
            set
            {
                _receivers = value;
                RaisePropertyChanged(() => Receivers);
            }
        }
        public string CopyReceivers
        {
            get { return _copyReceivers; }
            set
            {
                _copyReceivers = value;
                RaisePropertyChanged(() => CopyReceivers);
            }
        }

        /// <summary>
        /// used by the share methods
        /// </summary>
        private string ComposeAssetDriverHeading()
        {
            // Builds two lines from the favourite's point of view, followed by a blank line. For a
            // driver named "Sam" with associated name "Van 7", the result is "<user/driver label>:
            // Sam\n<vehicle/asset label>: Van 7\n\n". For an asset, the two labels swap. An empty
            // associated name is replaced by the translated "no default user/driver" or "no
            // associated vehicle/asset" text. _sharedContext.IsLight selects the label variant.
            var associatedNameIfAny = ShareInfo.AssociatedName;
            if (string.IsNullOrEmpty(associatedNameIfAny))
            {
                associatedNameIfAny = FavouriteVM.IsDriver ? Extensions.ToTranslatedNoDefaultUserOrDriverText(_sharedContext.IsLight) : Extensions.ToTranslatedNoAssociatedVehicleOrAssetText(_sharedContext.IsLight);
            }

            var userOrDriverText = Extensions.ToTranslatedUserOrDriverText(_sharedContext.IsLight);
            var vehicleOrAssetText = Extensions.ToTranslatedVehicleOrAssetText(_sharedContext.IsLight);

            var result = (FavouriteVM.IsDriver ? userOrDriverText : vehicleOrAssetText) + ": " + FavouriteVM.Name + "\n"
                       + (FavouriteVM.IsDriver ? vehicleOrAssetText : userOrDriverText) + ": " + associatedNameIfAny + "\n\n";
            return result;
        }

        private string ComposeAssetDriverBody(string lastSeen, string address, double lat, double lon, double alt, string speed)
        {
            // Appends six "label: value\n" lines to the heading. Latitude, longitude and altitude
            // are formatted by string.Format with the current culture, so the decimal separator
            // follows the thread culture, not LanguageToUse.
            var result = ComposeAssetDriverHeading() +
                   string.Format("{0}: {1}\n", LanguageResolver.EmailLastSeen, lastSeen) +
                   string.Format("{0}: {1}\n", LanguageResolver.EmailLocation, address) +
                   string.Format("{0}: {1}\n", LanguageResolver.EmailLat, lat) +
                   string.Format("{0}: {1}\n", LanguageResolver.EmailLon, lon) +
                   string.Format("{0}: {1}\n", LanguageResolver.EmailAlt, alt) +
                   string.Format("{0}: {1}\n", LanguageResolver.EmailSpeed, speed);
            return result;
        }

        public void ComposeEmailForAsset()
        {
            Subject = string.Format("{0}, {1}", _selectedOrg.Name, FavouriteVM.Name);
            // The timestamp is formatted in the user's chosen language culture and followed by the
            // time-zone short code. Without a position the value is "n/a".
            var lastSeen = _position != null ? _position.TimeStampIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + _position.TimeStampTZShortCode : "n/a";
            // With no position the address is "n/a". An empty Location gives only ReverseGeo.
            // Otherwise both are joined, so Location "Depot" and ReverseGeo "Main St 1" give
            // "Depot Main St 1".
            var address = _position != null ? string.IsNullOrEmpty(_position.Location) ? _position.ReverseGeo : _position.Location + " " + _position.ReverseGeo : "n/a";
            // Applies when a position exists but both Location and ReverseGeo are empty.
            if (string.IsNullOrEmpty(address))
            {
                address = LanguageResolver.NoAddress;
            }
            // An empty Speed gives an empty value, not "n/a". Speed "50" with SpeedUnit "km/h"
            // gives "50 km/h".
            var speed = _position != null ? string.IsNullOrEmpty(_position.Speed) ? string.Empty : _position.Speed + " " + _position.SpeedUnit : "n/a";
            // Coordinates fall back to 0 when there is no position, so the body still lists them.
            Body = ComposeAssetDriverBody(lastSeen, address, _position != null ? _position.Latitude : 0d, _position != null ? _position.Longitude : 0d, _position != null ? _position.Altitude : 0d, speed);

        }

        public void ComposeEmailForDriver()
        {
            Subject = string.Format("{0}, {1}", _selectedOrg.Name, FavouriteVM.Name);
            // Builds the same text as ComposeEmailForAsset. The driver/asset difference comes only
            // from FavouriteVM.IsDriver inside the heading.
            var lastSeen = _position != null ? _position.TimeStampIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + _position.TimeStampTZShortCode : "n/a";
            var address = _position != null ? string.IsNullOrEmpty(_position.Location) ? _position.ReverseGeo : _position.Location + " " + _position.ReverseGeo : "n/a";
            if (string.IsNullOrEmpty(address))
            {
                address = LanguageResolver.NoAddress;
            }
            var speed = _position != null ? string.IsNullOrEmpty(_position.Speed) ? string.Empty : _position.Speed + " " + _position.SpeedUnit : "n/a";
            Body = ComposeAssetDriverBody(lastSeen, address, _position != null ? _position.Latitude : 0d, _position != null ? _position.Longitude : 0d, _position != null ? _position.Altitude : 0d, speed);
        }

        public void ComposeEmailForTrip()
        {
            // Expects SelectedTrip to be a TripViewModel. With any other type the cast yields null
            // and the next line throws.
            var trip = ShareInfo.SelectedTrip as TripViewModel;
            // Start and end use the same formatting and address rules as the position emails: an
            // empty address becomes the translated no-address text.
            var startTime = trip.StartTimeIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + trip.StartTimeTZShortCode;
            var startAddress = string.IsNullOrEmpty(trip.StartLocation) ? trip.StartReverseGeo : trip.StartLocation + " " + trip.StartReverseGeo;
            if (string.IsNullOrEmpty(startAddress))
            {
                startAddress = LanguageResolver.NoAddress;
            }
            var endTime = trip.EndTimeIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + trip.EndTimeTZShortCode;
            var endAddress = string.IsNullOrEmpty(trip.EndLocation) ? trip.EndReverseGeo : trip.EndLocation + " " + trip.EndReverseGeo;
            if (string.IsNullOrEmpty(endAddress))
            {
                endAddress = LanguageResolver.NoAddress;
            }
            Subject = string.Format("{0}, {1}", _selectedOrg.Name, FavouriteVM.Name);
            var heading = ComposeAssetDriverHeading();
            // Trip summary block, ended by a blank line, then a "start" block and an "end" block,
            // each with date, location and coordinates.
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailDistance, trip.DisplayDistance);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailDuration, trip.Duration);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailMaxSpeed, trip.DisplayMaxSpeed);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailOdometer, trip.DisplayOdometer);
            heading += string.Format("{0}: {1}\n\n", LanguageResolver.EmailEvents, trip.DisplayNumberOfEvents);
            heading += string.Format("{0}\n", LanguageResolver.EmailStart);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventDate, startTime);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventLocation, startAddress);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLat, trip.StartLatitude);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLon, trip.StartLongitude);
            heading += string.Format("{0}: {1}\n\n", LanguageResolver.EmailAlt, trip.StartAltitude);
            heading += string.Format("{0}\n", LanguageResolver.EmailEnd);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventDate, endTime);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventLocation, endAddress);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLat, trip.EndLatitude);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLon, trip.EndLongitude);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailAlt, trip.EndAltitude);
            Body = heading;
        }

        public void ComposeEmailForSubTrip()
        {
            // Mirrors ComposeEmailForTrip, but reads the SubTripViewModel's Depart and Halt times
            // as start and end.
            var trip = ShareInfo.SelectedTrip as SubTripViewModel;
            var startTime = trip.DepartIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + trip.DepartTZShortCode;
            var startAddress = string.IsNullOrEmpty(trip.StartLocation) ? trip.StartReverseGeo : trip.StartLocation + " " + trip.StartReverseGeo;
            if (string.IsNullOrEmpty(startAddress))
            {
                startAddress = LanguageResolver.NoAddress;
            }
            var endTime = trip.HaltIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + trip.HaltTZShortCode;
            var endAddress = string.IsNullOrEmpty(trip.EndLocation) ? trip.EndReverseGeo : trip.EndLocation + " " + trip.EndReverseGeo;
            if (string.IsNullOrEmpty(endAddress))
            {
                endAddress = LanguageResolver.NoAddress;
            }
            Subject = string.Format("{0}, {1}", _selectedOrg.Name, FavouriteVM.Name);
            var heading = ComposeAssetDriverHeading();
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailDistance, trip.DisplayDistance);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailDuration, trip.Duration);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailMaxSpeed, trip.DisplayMaxSpeed);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailOdometer, trip.DisplayOdometer);
            heading += string.Format("{0}: {1}\n\n", LanguageResolver.EmailEvents, trip.DisplayNumberOfEvents);
            heading += string.Format("{0}\n", LanguageResolver.EmailStart);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventDate, startTime);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventLocation, startAddress);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLat, trip.StartLatitude);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLon, trip.StartLongitude);
            heading += string.Format("{0}: {1}\n\n", LanguageResolver.EmailAlt, trip.StartAltitude);
            heading += string.Format("{0}\n", LanguageResolver.EmailEnd);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventDate, endTime);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventLocation, endAddress);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLat, trip.EndLatitude);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLon, trip.EndLongitude);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailAlt, trip.EndAltitude);
            Body = heading;
        }

        public void ComposeEmailForTripEvent()
        {
            var tripEvent = _shareInfo.TripEvent;
            var eventTime = tripEvent.StartTimeIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + tripEvent.StartTimeTZShortCode;
            // When LocationName is empty only the reverse-geocoded text is used; otherwise
            // LocationName is joined with ReverseGeo.
            var eventAddress = string.IsNullOrEmpty(tripEvent.LocationName) ? tripEvent.ReverseGeo : tripEvent.LocationName + " " + tripEvent.ReverseGeo;
            if (string.IsNullOrEmpty(eventAddress))
            {
                eventAddress = LanguageResolver.NoAddress;
            }
            // The subject has three parts. When _selectedOrg is null it uses "Org: n/a". It uses
            // the event's Driver when the favourite is a driver, and the event's Name otherwise,
            // including when FavouriteVM is null.
            Subject = string.Format("{0}, {1}, {2}", _selectedOrg != null ? _selectedOrg.Name : "Org: n/a", FavouriteVM != null && FavouriteVM.IsDriver ? tripEvent.Driver : tripEvent.Name, tripEvent.Description);
            var heading = ComposeAssetDriverHeading();
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventName, tripEvent.Description);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventValue, tripEvent.ReturnedValue);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EventDate, eventTime);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLocation, eventAddress);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailDuration, tripEvent.Duration);
            // Coordinates come from the event's own Location, not from _position.
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLat, tripEvent.Location.Latitude);
            heading += string.Format("{0}: {1}\n", LanguageResolver.EmailLon, tripEvent.Location.Longitude);
            Body = heading;
        }


        private void GetFavouriteAndPosition()
        {
            // A driver favourite is loaded asynchronously on a thread-pool task, and .Result
            // blocks the caller until it completes. An asset favourite is loaded synchronously by
            // id.
            FavouriteVM = _shareInfo.IsDriver ? Task.Run(CreateFavouriteViewModelFromDriver).Result : _assetManager.LoadFavouriteAsset(_shareInfo.FavouriteId);
            // A position passed in the parameter takes priority over the favourite's stored
            // position. If FavouriteVM is null and no position was passed, _position becomes null.
            _position = _shareInfo.FavouritePosition ?? FavouriteVM?.Position;
        }

        private async Task<FavouriteViewModel> CreateFavouriteViewModelFromDriver()
        {
            return await _driverManager.LoadFavouriteDriver(_shareInfo.FavouriteId);
        }
    }
}
