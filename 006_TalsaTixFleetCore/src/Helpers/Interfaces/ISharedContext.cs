/*
 * Contract for app-wide state shared across view models: the current site, notification counts and
 * fetch flag, dashboard page index, delete and driver modes, profile image and connectivity. It
 * extends INotifyPropertyChanged so bindings can follow changes to these values.
 */
using System.ComponentModel;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Fleet.Core.Helpers.Interfaces
{
	public interface ISharedContext : INotifyPropertyChanged
	{
        #region Props

        bool IsLight { get; }

        long SiteId { get; set; }

		int NotificationCount { get; set; }

        int UnListedNotificationCount { get; set; }

		bool MustFetchNotifications { get; set; }

		void UpdatePlatformType(CoreEnums.TalsaTixPlatformType platformType);

		bool IsDeleteMode { get; set; }

		bool IsShowingDrivers { get; set; }

		byte[] ProfileImageData { get; }

		int CurrentDashboardPageIndex { get; set; }

        #endregion

		void ResetSharedState();

		bool HasInternetConnectivity { get; }
	}
}
