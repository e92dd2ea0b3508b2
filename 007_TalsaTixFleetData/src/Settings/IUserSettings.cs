/*
 * Declares the app's read-write settings as properties, covering login details, the current
 * server, map display options, the device token, the user profile and picture, notification counts
 * and selection flags, plus two members that clear stored values.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Fleet.Common;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Data.Settings
{
    public interface IUserSettings
    {
        #region User credentials

        bool AutoLogin { get; set; }

        /// <summary>
        /// A float, unlike the int and bool map settings.
        /// </summary>
        float RefreshMap { get; set; }

        string AuthToken { get; set; }

        string Username { get; set; }

        string Password { get; set; }

        bool RememberMe { get; set; }

        #endregion

        #region Server Details

        ModelServerEnvironment CurrentServer { get; set; }

        bool ServerChangedFromSettings { get; set; }
        
        #endregion

        #region Map

        int MapViewType { get; set; }

        bool MapShowAssets { get; set; }

        bool MapShowDrivers { get; set; }

        #endregion

        string DeviceToken { get; set; }

        MeasurementType MeasurementType { get; set; }
        
        ModelSystemUser UserProfile { get; set; }

        /// <summary>
        /// keepSelections defaults to false, so a bare call does not pass true.
        /// </summary>
        void Clear(bool keepSelections = false);

        void ClearUserProfile();

        string LanguageToUse { get; set; }

        string EncryptedLanguageToUse { get; set; }

        ModelSystemUserPicture UserPicture { get; set; }

        bool IsLoggedIn { get; set; }

        bool MustDeRegister { get; set; }

        bool HasSelections { get; set; }

        int NotificationCount { get; set; }

        int UnListedNotificationCount { get; set; }

        string Version { get; set; }

        /// <summary>
        /// Stored as a DateTime, not a DateTimeOffset.
        /// </summary>
        DateTime LoginTimeStamp { get; set; }

        #region  Map

        bool Clustering { get; set; }

        bool MaxAssetsSelected { get; set; }

        bool MaxDriversSelected { get; set; }

        /// <summary>
        /// A list, so several AssetsLabelsOptions values can be chosen at once.
        /// </summary>
        List<AssetsLabelsOptions> SelectedMapLabels { get; set; }

        #endregion

        #region  Entity selections

        long SelectedUserId { get; set; }
        SystemUserType SystemUserType { get; set; }

        bool HasUSARulesetInUse { get; set; }
        #endregion
    }
}
