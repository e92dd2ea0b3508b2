/*
 * Holds session state that view models bind to. Plain fields go through SetProperty, which
 * notifies only on a real change. The notification counts and the profile picture are read from
 * IUserSettings on every get, so they live in the settings rather than in this object. IsLight can
 * change only through UpdatePlatformType.
 */
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities.Platform.System;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Core.Helpers
{
    /// <summary>
    /// App-wide state of the session; notification counts are kept in the user settings.
    /// </summary>
    public class SharedContext : MvxNotifyPropertyChanged, ISharedContext
    {
        readonly IUserSettings _userSettings;
        readonly ISystemConfiguration _systemConfiguration;
        bool _isLight, _mustFetchNotifications, _isDeleteMode, _isShowingDrivers;
        long _siteId;
        int _currentDashboardPageIndex;

        public SharedContext(IUserSettings userSettings, ISystemConfiguration systemConfiguration)
        {
            _userSettings = userSettings;
            _systemConfiguration = systemConfiguration;
        }

        public bool IsLight { get => _isLight; private set => SetProperty(ref _isLight, value); }

        public long SiteId { get => _siteId; set => SetProperty(ref _siteId, value); }

        public int NotificationCount
        {
            get => _userSettings.NotificationCount;
            // Writes through to the settings and notifies every time, even when the count is
            // unchanged.
            set { _userSettings.NotificationCount = value; RaisePropertyChanged(); }
        }

        public int UnListedNotificationCount
        {
            get => _userSettings.UnListedNotificationCount;
            set { _userSettings.UnListedNotificationCount = value; RaisePropertyChanged(); }
        }

        public bool MustFetchNotifications { get => _mustFetchNotifications; set => SetProperty(ref _mustFetchNotifications, value); }

        public bool IsDeleteMode { get => _isDeleteMode; set => SetProperty(ref _isDeleteMode, value); }

        public bool IsShowingDrivers { get => _isShowingDrivers; set => SetProperty(ref _isShowingDrivers, value); }

        /// <summary>
        /// Null when no picture is stored. It has no setter, so views only re-read it when
        /// PropertyChanged is raised for it.
        /// </summary>
        public byte[] ProfileImageData => _userSettings.UserPicture?.Picture;

        public int CurrentDashboardPageIndex { get => _currentDashboardPageIndex; set => SetProperty(ref _currentDashboardPageIndex, value); }

        /// <summary>
        /// Asks the platform on every read; no change event is raised when connectivity changes.
        /// </summary>
        public bool HasInternetConnectivity => _systemConfiguration.HasNetworkConnection();

        /// <summary>
        /// The light product (vehicles, users) serves TalsaTixLight organisations; all others get the full one.
        /// </summary>
        public void UpdatePlatformType(TalsaTixPlatformType platformType) => IsLight = platformType == TalsaTixPlatformType.TalsaTixLight;

        /// <summary>
        /// Back to the state of a fresh session (on logout).
        /// </summary>
        public void ResetSharedState()
        {
            // Each reset goes through the property so bound views hear it; IsLight keeps its value
            // until the next UpdatePlatformType.
            SiteId = 0;
            NotificationCount = 0;
            UnListedNotificationCount = 0;
            MustFetchNotifications = false;
            IsDeleteMode = false;
            IsShowingDrivers = false;
            CurrentDashboardPageIndex = 0;
            // Raised so views re-read the picture from the settings, which this method does not
            // clear.
            RaisePropertyChanged(nameof(ProfileImageData));
        }
    }
}
