/*
 * Backs one notification entry for binding: the caller fills in identifiers, names and event time
 * strings, and the getters turn them into display text and drawable resource names. The
 * driver-or-asset flag decides which of the driver and asset labels is primary, and it swaps the
 * two icons to match. FetchEvent loads the notification's trip event once through the notification
 * manager. It then copies the event's value, address and hide flag into bindable properties. The
 * name setters re-raise PrimaryName and SecondaryName, which are computed again on each read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Fleet.Core.Managers;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;


namespace TalsaTix.Fleet.Core.ViewModels.Notifications
{
    public class NotificationViewModel : BaseViewModel, INotificationDataModel
    {
        private string _notificationId;
        private string _eventName;
        private string _assetDescription;
        private string _driverName;
        private string _registrationNumber;
        private string _orgName;

        private string _assetId;
        private string _driverId;
        private string _imageUrl;
        private bool _isDriverNotification;
        private string _empNo;

        private bool _isRead;
        private bool _notRead;

        /// <summary>
        /// The manager is used only by FetchEvent. The time formatter and user settings only feed
        /// EventTimeDisplay.
        /// </summary>
        private readonly INotificationManager _notificationManager;
        private readonly ITimeFormatUtil _timeFormatUtil;
        private readonly IUserSettings _userSettings;
        private bool hideEventValues;

        public NotificationViewModel(INotificationManager notificationManager,
            ITimeFormatUtil timeFormatUtil,
            IUserSettings userSettings,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _notificationManager = notificationManager;
            _timeFormatUtil = timeFormatUtil;
            _userSettings = userSettings;

            NavbarTitle = LanguageResolver.Notifications;
        }

        /// <summary>
        /// Loads the single trip event whose id is NotificationId and fills TripEvent, EventValue,
        /// Address and HideEventValues from it. If the fetch returns nothing, those properties keep
        /// their earlier values.
        /// </summary>
        public async Task FetchEvent()
        {
            // Both guards turn repeat calls into no-ops: HasFetched does so after any finished
            // attempt, and IsFetchingEvent does so while an attempt is still running.
            if (HasFetched)
            {
                return;
            }

            if (IsFetchingEvent)
            {
                return;
            }

            IsFetchingEvent = true;
            try
            {
                var eventIds = new List<string> { NotificationId };
                // StartNew with an async lambda yields a task whose result is the inner fetch
                // task. The continuation runs when that outer task completes, so x.Result.Result
                // waits for the fetch itself to finish. Any exception from the fetch surfaces
                // through the awaited continuation.
                await Task.Factory.StartNew(async () => await _notificationManager.FetchNotificationEvents(eventIds))
                    .ContinueWith(x =>
                    {
                        MvxObservableCollection<TripEventViewModel> result = x.Result.Result;

                        // A null or empty collection leaves TripEvent unset and exits without
                        // touching the display properties.
                        if (result == null || result.Count == 0)
                        {
                            return;
                        }

                        TripEvent = result.First();
                        TripEvent.Description = EventName;
                        // For server-side events, MovementBetween formats its period start and end
                        // into the localized description, and FuelLevel shows the returned value.
                        // Other server-side types leave EventValue as it was. Events that are not
                        // server-side always show the returned value.
                        if (TripEvent.IsServerSideEvent)
                        {
                            if (TripEvent.ServerSideEventType == CoreEnums.ServerSideEventType.MovementBetween)
                            {
                                EventValue = string.Format(LanguageResolver.MovementBetweenDescription,
                                            TripEvent.MovementPeriodStart, TripEvent.MovementPeriodEnd);
                            }
                            else if (TripEvent.ServerSideEventType == CoreEnums.ServerSideEventType.FuelLevel)
                            {
                                EventValue = TripEvent.ReturnedValue;
                            }
                        }
                        else
                        {
                            EventValue = TripEvent.ReturnedValue;
                        }

                        // With LocationName "Depot" and ReverseGeo "High St", the address becomes
                        // "Depot High St". With no LocationName, it is just the ReverseGeo text.
                        string address = string.IsNullOrEmpty(TripEvent.LocationName)
                            ? TripEvent.ReverseGeo : 
                            TripEvent.LocationName + " " + TripEvent.ReverseGeo;

                        // When both parts are empty or null, the localized no-location text is
                        // shown instead.
                        Address = string.IsNullOrEmpty(address) ? LanguageResolver.EventNoLocation : address;
                        HideEventValues = TripEvent.HideEventValues;
                    });
            }
            finally
            {
                IsFetchingEvent = false;
                // This runs in finally, so a fetch that throws or returns nothing still counts as
                // fetched and is never retried by a later call.
                HasFetched = true;
            }
        }

        public TripEventViewModel TripEvent { get; set; }

        public bool HideEventValues
        {
            get => hideEventValues;
            set { hideEventValues = value; RaisePropertyChanged(() => HideEventValues); }
        }

        private bool _isFetchingEvent;
        public bool IsFetchingEvent
        {
            get => _isFetchingEvent;
            set { _isFetchingEvent = value; RaisePropertyChanged(() => IsFetchingEvent); }
        }

        /// <summary>
        /// Parsed on each read with the current culture. An unparsable or null string yields
        /// DateTime.MinValue, because TryParse's failure output is that value.
        /// </summary>
        public DateTime EventTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                DateTime.TryParse(_eventTimeIsoDtStr, out result);
                return result;
            }
        }

        private string _eventTimeIsoDtStr;
        public string EventTimeIsoDTStr
        {
            get => _eventTimeIsoDtStr;
            set { _eventTimeIsoDtStr = value; RaisePropertyChanged(() => EventTimeIsoDTStr); }
        }

        private string _eventTimeTzShortCode;
        public string EventTimeTZShortCode
        {
            get => _eventTimeTzShortCode;
            set { _eventTimeTzShortCode = value; RaisePropertyChanged(() => EventTimeTZShortCode); }
        }

        private string _eventTimeUtcIsoDtStr;
        public string EventTimeUtcIsoDTStr
        {
            get => _eventTimeUtcIsoDtStr;
            set { _eventTimeUtcIsoDtStr = value; RaisePropertyChanged(() => EventTimeUtcIsoDTStr); }
        }

        /// <summary>
        /// For a driver notification, the primary label is the driver name, with the employee
        /// number in parentheses unless SharedContext.IsLight, for example "name (1234)". Otherwise
        /// it is the asset description with the registration in parentheses, or the description
        /// alone, or "" when that is null.
        /// </summary>
        public string PrimaryName
        {
            get
            {
                if (IsDriverNotification)
                {
                    // The getter writes the normalized name back into the field, so each read
                    // reapplies ToCorrectDriverName to the stored value.
                    _driverName = Extensions.ToCorrectDriverName(SharedContext.IsLight, _driverName);
                    if (SharedContext.IsLight) return DriverName;
                    if (!string.IsNullOrEmpty(EmployeeNumber))
                        return DriverName + " (" + EmployeeNumber + ")";

                    return DriverName;
                }
                if (!string.IsNullOrEmpty(RegistrationNo))
                    return AssetDescription + " (" + RegistrationNo + ")";

                return AssetDescription ?? "";
            }
        }


        /// <summary>
        /// Mirrors PrimaryName: the asset label for a driver notification, and the driver label
        /// otherwise.
        /// </summary>
        public string SecondaryName
        {
            get
            {
                if (IsDriverNotification)
                {
                    if (!string.IsNullOrEmpty(RegistrationNo))
                        return AssetDescription + " (" + RegistrationNo + ")";
                    // Reached only when RegistrationNo is null or empty, so the secondary label is
                    // that same null or empty value.
                    return RegistrationNo;
                }
                _driverName = Extensions.ToCorrectDriverName(SharedContext.IsLight, _driverName);
                if (SharedContext.IsLight) return DriverName;
                if (!string.IsNullOrEmpty(EmployeeNumber))
                    return DriverName + " (" + EmployeeNumber + ")";
                return DriverName;
            }
        }


        /// <summary>
        /// These defaults match the non-driver layout, so the icons are already right before
        /// IsDriverNotification is ever set to false.
        /// </summary>
        private string _primaryDrawable = "ic_assets_dark";

        public string PrimaryDrawable
        {
            get => _primaryDrawable;
            set { _primaryDrawable = value; RaisePropertyChanged(() => PrimaryDrawable); }
        }

        private string _secondaryDrawable = "ic_drivers_dark";

        public string SecondaryDrawable
        {
            get => _secondaryDrawable;
            set { _secondaryDrawable = value; RaisePropertyChanged(() => SecondaryDrawable); }
        }

        public string NotificationId
        {
            get => _notificationId;
            set { _notificationId = value; RaisePropertyChanged(() => NotificationId); }
        }

        public string EventName
        {
            get => _eventName;
            set { _eventName = value; RaisePropertyChanged(() => EventName); }
        }

        public string AssetDescription
        {
            get => _assetDescription;
            set
            {
                _assetDescription = value; 
                RaisePropertyChanged(() => AssetDescription);
                RaisePropertyChanged(() => PrimaryName);
                RaisePropertyChanged(() => SecondaryName);
            }
        }

        /// <summary>
        /// Raises no notification for DriverName itself, only for the two labels built from it.
        /// </summary>
        public string DriverName
        {
            get => _driverName;
            set 
            { 
                _driverName = value; 
                RaisePropertyChanged(() => PrimaryName);
                RaisePropertyChanged(() => SecondaryName);
            }
        }

        public string RegistrationNo
        {
            get => _registrationNumber;
            set 
            { 
                _registrationNumber = value; 
                RaisePropertyChanged(() => PrimaryName);
                RaisePropertyChanged(() => SecondaryName);
            }
        }

        /// <summary>
        /// Raises no change notification, so bound labels pick up a new employee number only when
        /// another setter re-raises PrimaryName and SecondaryName.
        /// </summary>
        public string EmployeeNumber
        {
            get => _empNo;
            set => _empNo = value;
        }

        public string OrgName
        {
            get => _orgName;
            set { _orgName = value; RaisePropertyChanged(() => OrgName); }
        }

        public string AssetId
        {
            get => _assetId;
            set { _assetId = value; RaisePropertyChanged(() => AssetId); }
        }

        public string DriverId
        {
            get => _driverId;
            set { _driverId = value; RaisePropertyChanged(() => DriverId); }
        }

        /// <summary>
        /// Built on each read as the localized date in the user's language, the time zone short
        /// code, and the last-updated text from the UTC string, separated by spaces. None of the
        /// time setters announce this property.
        /// </summary>
        public string EventTimeDisplay
        {
            get
            {
                return Utility.ToCultureDateString(_eventTimeIsoDtStr, _timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))
                + " " + _eventTimeTzShortCode + " "
                + Helpers.Utility.LastUpdated(_eventTimeUtcIsoDtStr);
            }
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set { _imageUrl = value; RaisePropertyChanged(() => ImageUrl); }
        }

        private string _assetDefaultImageName;
        public string AssetDefaultImageName
        {
            get => _assetDefaultImageName;
            set { _assetDefaultImageName = value; RaisePropertyChanged(() => AssetDefaultImageName); }
        }

        /// <summary>
        /// Swaps the two icons so that the primary icon always matches the primary label: the
        /// driver icon first for driver notifications, and the asset icon first otherwise.
        /// </summary>
        public bool IsDriverNotification
        {
            get => _isDriverNotification;
            set {
                _isDriverNotification = value;

                PrimaryDrawable = _isDriverNotification ? "ic_drivers_dark" : "ic_assets_dark";
                SecondaryDrawable = _isDriverNotification ? "ic_assets_dark" : "ic_drivers_dark";
                RaisePropertyChanged(() => IsDriverNotification);
            }
        }

        /// <summary>
        /// Keeps NotRead as the inverse of this value and picks the matching read or unread card
        /// background.
        /// </summary>
        public bool IsRead
        {
            get => _isRead;
            set
            {
                _isRead = value;
                NotRead = !value;
                if (value)
                {
                    NotificationBg = "card_shadow_read";
                }
                else
                {
                    NotificationBg = "card_shadow_unread";
                }
                RaisePropertyChanged(() => IsRead);
            }
        }

        public bool NotRead
        {
            get => _notRead;
            set { _notRead = value; RaisePropertyChanged(() => NotRead); }
        }

        private bool _selected;
        /// <summary>
        /// Only switches the checkbox drawable. Unlike the location item, it raises no IsDirty
        /// notification.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                HaloDrawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
                RaisePropertyChanged(() => Selected);
            }
        }

        private string _haloDrawable = "talsatix_btn_check_off_holo_light";
        public string HaloDrawable
        {
            get => _haloDrawable;
            set { _haloDrawable = value; RaisePropertyChanged(() => HaloDrawable); }
        }

        private bool _markedAsDeleted;
        public bool MarkedAsDeleted
        {
            get => _markedAsDeleted;
            set { _markedAsDeleted = value; RaisePropertyChanged(() => MarkedAsDeleted); }
        }

        private string _address;
        public string Address
        {
            get => _address;
            set { _address = value; RaisePropertyChanged(() => Address); }
        }

        private string _eventValue;
        public string EventValue
        {
            get => _eventValue;
            set { _eventValue = value; RaisePropertyChanged(() => EventValue); }
        }

        private bool _hasPosition;
        public bool HasPosition
        {
            get => _hasPosition;
            set { _hasPosition = value; RaisePropertyChanged(() => HasPosition); }
        }

        /// <summary>
        /// Stays null until IsRead is first assigned, since only that setter writes it.
        /// </summary>
        private string _notificationBg;
        public string NotificationBg
        {
            get => _notificationBg;
            set { _notificationBg = value; RaisePropertyChanged(() => NotificationBg); }
        }
    }
}
