/*
 * Stores the user's application settings as key/value pairs in a platform settings store, which is
 * resolved from MvvmCross. Each typed property reads its stored value, or a constant default, on
 * every get and writes through on every set. Credentials, the device token and one of the two
 * language values are encrypted by a data-security provider before storage and decrypted after
 * reading. Server environment, user profile, picture and map labels are stored as JSON text, and
 * the server, profile and label list keep an in-memory copy after they are loaded. A few flags,
 * such as login state, live only in memory, and Clear resets a chosen subset of stored values to
 * their defaults.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.DataSecurity;
using TalsaTix.Fleet.Utilities.Platform.Settings;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using MvvmCross;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Data.Settings
{
    public class UserSettings : IUserSettings
    {
        #region Private Backing Fields
        /// <summary>
        /// Both stay null until the first property access resolves them through AppSettings or
        /// SecurityProvider.
        /// </summary>
        private TalsaTix.Fleet.Utilities.Platform.Settings.ISettings _settings;
        private IDataSecurityProvider _securityProvider;

        /// <summary>
        /// In-memory copies of JSON-backed values. The setters always replace them, and the
        /// CurrentServer, UserProfile and SelectedMapLabels getters return them while non-null
        /// instead of reading the store again.
        /// </summary>
        private ModelServerEnvironment _currentServer;
        private ModelSystemUser _userProfile;
        private ModelSystemUserPicture _userPicture;
        private List<AssetsLabelsOptions> _selectedMapLabels;
        #endregion

        #region Settings Backing Fields
        /// <summary>
        /// Each key is paired with a default that is returned when the key has never been written.
        /// Renaming a key makes any value already stored under the old name unreachable.
        /// </summary>
        private const string AutoLoginKey = "AutoLogin";
        private const bool AutoLoginDefault = false;

        private const string RefreshMapKey = "RefreshMap";
        private const float RefreshMapDefault = 1f;

	    private const string AuthTokenKey = "AuthToken";
        private const string AuthTokenDefault = "";

        private const string UsernameKey = "Username";
        private const string UsernameDefault = "";

        private const string PasswordKey = "Password";
        private const string PasswordDefault = "";

        private const string Profile = "UserProfile";
        private const string ProfileDefault = "";

        private const string LanguageToUseKey = "LanguageToUse";
        private const string LanguageToUseDefault = "";

        private const string UnencryptedLanguageToUseKey = "UnencryptedLanguageToUse";
        private const string UnencryptedLanguageToUseDefault = "";

        private const string Picture = "UserPicture";
        private const string PictureDefault = "";

        private const string CurrentServerString = "CurrentServerString";
        private const string CurrentServerStringDefault = "";

        private const string ServerChangedFromSettingsKey = "ServerChangedFromSettings";
        private const bool ServerChangedFromSettingsDefault = false;

        private const string DeviceTokenKey = "DeviceToken";
        private const string DeviceTokenDefault = "";

        private const string MapViewTypeKey = "MapViewType";
        private const int MapViewTypeDefault = 0;

        private const string MapShowAssetsKey = "MapShowAssets";
        private const bool MapShowAssetsDefault = true;

        private const string MapShowDriversKey = "MapShowDrivers";
        private const bool MapShowDriversDefault = true;

        private const string NotificationCountKey = "NotificationCount";
        private const int NotificationCountDefault = 0;

        private const string UnListedNotificationCountKey = "UnListedNotificationCount";
        private const int UnListedNotificationCountDefault = 0;

        private const string HasSelectionsKey = "HasSelections";
        private const bool HasSelectionsDefault = false;

        private const string VersionKey = "Version";
        private const string VersionDefault = "";

        private const string SelectedUserIdKey = "SelectedUserId";
        private const long SelectedUserIdDefault = 0;
        #endregion

        #region Settings Properties
        /// <summary>
        /// Both services come from the MvvmCross container on first use and are then cached. They
        /// must be registered before any setting is read or written, but need not exist when this
        /// class is constructed.
        /// </summary>
        private ISettings AppSettings => _settings ?? (_settings = Mvx.GetSingleton<ISettings>());
        private IDataSecurityProvider SecurityProvider => _securityProvider ?? (_securityProvider = Mvx.GetSingleton<IDataSecurityProvider>());

        /// <summary>
        /// Memory-only, like IsLoggedIn, MustDeRegister, RememberMe and SystemUserType, so these
        /// start from their defaults with each new instance.
        /// </summary>
        public DateTime LoginTimeStamp { get; set; }

	    public float RefreshMap
	    {
		    get => AppSettings.GetValueOrDefault(RefreshMapKey, RefreshMapDefault);
		    set => AppSettings.AddOrUpdateValue(RefreshMapKey, value);
	    }
	    public string AuthToken
	    {
		    get => AppSettings.GetValueOrDefault(AuthTokenKey, AuthTokenDefault);
		    set => AppSettings.AddOrUpdateValue(AuthTokenKey, value);
	    }

        public string Username
        {
            get
            {
                // The store holds ciphertext, so whatever is read, including the default when
                // nothing was saved, goes through DecryptText before it is returned.
                var encrypedText = AppSettings.GetValueOrDefault(UsernameKey, UsernameDefault);
                var decryptedText = SecurityProvider.DecryptText(encrypedText);

                return decryptedText;
            }

            set
            {
                var encrypedText = SecurityProvider.EncryptText(value);

                AppSettings.AddOrUpdateValue(UsernameKey, encrypedText);
            }
        }

        /// <summary>
        /// Same encrypt-on-write, decrypt-on-read pattern as Username, under its own key.
        /// </summary>
        public string Password
        {
            get
            {
                var encrypedText = AppSettings.GetValueOrDefault(PasswordKey, PasswordDefault);
                var decryptedText = SecurityProvider.DecryptText(encrypedText);

                return decryptedText;
            }

            set
            {
                var encrypedText = SecurityProvider.EncryptText(value);

                AppSettings.AddOrUpdateValue(PasswordKey, encrypedText);
            }
        }

        public bool ServerChangedFromSettings
        {
            get => AppSettings.GetValueOrDefault(ServerChangedFromSettingsKey, ServerChangedFromSettingsDefault);
            set => AppSettings.AddOrUpdateValue(ServerChangedFromSettingsKey, value);
        }

        public bool AutoLogin
        {
            get => AppSettings.GetValueOrDefault(AutoLoginKey, AutoLoginDefault);
            set => AppSettings.AddOrUpdateValue(AutoLoginKey, value);
        }

        public ModelServerEnvironment CurrentServer
        {
            get
            {
                // Returns the cached object once one has been loaded or set. A null
                // deserialization result leaves the cache empty, so the store is read again on the
                // next get.
                if (_currentServer != null)
                    return _currentServer;

                var environment = AppSettings.GetValueOrDefault(CurrentServerString, CurrentServerStringDefault);

                // NullValueHandling.Ignore omits null members when the setter serializes and skips
                // null tokens when this getter reads, so both directions use the same handling.
                _currentServer = JsonConvert.DeserializeObject<ModelServerEnvironment>(environment, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                return _currentServer;
            }
            set
            {
                // The cache takes this exact instance, so later gets return it; changes the caller
                // makes to it afterwards are not persisted until the setter runs again. A null
                // value is stored as the JSON text "null", which deserializes back to null.
                _currentServer = value;

                var environment = JsonConvert.SerializeObject(value, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                AppSettings.AddOrUpdateValue(CurrentServerString, environment);
            }
        }

        public ModelSystemUser UserProfile
        {
            get
            {
                // Same caching as CurrentServer: after a set, gets return the assigned object
                // without rereading the store.
                if (_userProfile != null)
                    return _userProfile;

                var user = AppSettings.GetValueOrDefault(Profile, ProfileDefault);

                _userProfile = JsonConvert.DeserializeObject<ModelSystemUser>(user, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                return _userProfile;
            }

            set
            {
                _userProfile = value;

                var user = JsonConvert.SerializeObject(value, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                AppSettings.AddOrUpdateValue(Profile, user);
            }
        }

        /// <summary>
        /// Uses a different key from LanguageToUse, so the two values are independent. The
        /// decrypted value is normalised, so any code containing "en" reads back as "en".
        /// </summary>
        public string EncryptedLanguageToUse
        {
            get
            {
                var encrypedText = AppSettings.GetValueOrDefault(LanguageToUseKey, LanguageToUseDefault);
                var decryptedText = SecurityProvider.DecryptText(encrypedText);

                return decryptedText.ToFormattedEnglishCulture();
            }

            set
            {
                var encrypedText = SecurityProvider.EncryptText(value);

                AppSettings.AddOrUpdateValue(LanguageToUseKey, encrypedText);
            }
        }

        public string LanguageToUse
        {
            // Reads the plain-text key and normalises it. A blank stored value falls back to the
            // current culture name, so the getter can return something different from what was
            // written.
            get => AppSettings.GetValueOrDefault(UnencryptedLanguageToUseKey, UnencryptedLanguageToUseDefault)
                .ToFormattedEnglishCulture();

            set => AppSettings.AddOrUpdateValue(UnencryptedLanguageToUseKey, value);
        }

        public ModelSystemUserPicture UserPicture
        {
            get
            {
                // Unlike the other JSON-backed properties, this getter rereads and deserializes on
                // every call, so each get returns a freshly deserialized object and overwrites the
                // cached field.
                var user = AppSettings.GetValueOrDefault(Picture, PictureDefault);

	            _userPicture = JsonConvert.DeserializeObject<ModelSystemUserPicture>(user, new JsonSerializerSettings
	            {
		            NullValueHandling = NullValueHandling.Ignore
	            });

	            return _userPicture;
            }

            set
            {
                _userPicture = value;

                var user = JsonConvert.SerializeObject(value, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                AppSettings.AddOrUpdateValue(Picture, user);
            }
        }

        public MeasurementType MeasurementType
        {
            // Needs a stored profile: when UserProfile resolves to null, reading or writing this
            // property throws a NullReferenceException.
            get => UserProfile.MeasurementType;
            set
            {
                UserProfile.MeasurementType = value;

                // Accessing UserProfile above loads the profile into _userProfile. Serializing the
                // field therefore persists the same object whose MeasurementType was just changed,
                // and it is stored under the profile key.
                var user = JsonConvert.SerializeObject(_userProfile, Formatting.None, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                AppSettings.AddOrUpdateValue(Profile, user);
            }
        }

        public string DeviceToken
        {
            // Encrypted and decrypted through the same provider as the credentials, under its own
            // key.
            get => SecurityProvider.DecryptText(AppSettings.GetValueOrDefault(DeviceTokenKey, DeviceTokenDefault));
            set => AppSettings.AddOrUpdateValue(DeviceTokenKey, SecurityProvider.EncryptText(value));
        }

        public int NotificationCount
        {
            get => AppSettings.GetValueOrDefault(NotificationCountKey, NotificationCountDefault);
            set => AppSettings.AddOrUpdateValue(NotificationCountKey, value);
        }

        public int UnListedNotificationCount
        {
            get => AppSettings.GetValueOrDefault(UnListedNotificationCountKey, UnListedNotificationCountDefault);
            set => AppSettings.AddOrUpdateValue(UnListedNotificationCountKey, value);
        }

        public bool HasSelections
        {
            get => AppSettings.GetValueOrDefault(HasSelectionsKey, HasSelectionsDefault);
            set => AppSettings.AddOrUpdateValue(HasSelectionsKey, value);
        }
        
        public string Version
        {
            get => AppSettings.GetValueOrDefault(VersionKey, VersionDefault);
            set => AppSettings.AddOrUpdateValue(VersionKey, value);
        }

        public long SelectedUserId
        {
            get => AppSettings.GetValueOrDefault(SelectedUserIdKey, SelectedUserIdDefault);
            set => AppSettings.AddOrUpdateValue(SelectedUserIdKey, value);
        }

        public bool IsLoggedIn { get; set; } = false;
        public bool MustDeRegister { get; set; } = false;
        public bool RememberMe { get; set; } = false;

        // Per User settings
        public int MapViewType
        {
            get => AppSettings.GetValueOrDefault(MapViewTypeKey, MapViewTypeDefault);
            set => AppSettings.AddOrUpdateValue(MapViewTypeKey, value);
        }

        public bool MapShowAssets
        {
            get => AppSettings.GetValueOrDefault(MapShowAssetsKey, MapShowAssetsDefault);
            set => AppSettings.AddOrUpdateValue(MapShowAssetsKey, value);
        }

        public bool MapShowDrivers
        {
            get => AppSettings.GetValueOrDefault(MapShowDriversKey, MapShowDriversDefault);
            set => AppSettings.AddOrUpdateValue(MapShowDriversKey, value);
        }

        #endregion

        /// <summary>
        /// Resets map refresh, the profile, map view and visibility, the notification count, the
        /// plain-text language and the US ruleset flag. Credentials, tokens, the server, the
        /// encrypted language, unlisted notification count and label selections stay stored.
        /// HasSelections takes keepSelections, so Clear(true) sets the flag and Clear() clears it.
        /// </summary>
        public void Clear(bool keepSelections = false)
        {
            RefreshMap = RefreshMapDefault;
            // Writes the JSON text "null" and empties the cache, so the next UserProfile get
            // deserializes it back to null.
            UserProfile = null;
            MapViewType = MapViewTypeDefault;
            MapShowAssets = MapShowAssetsDefault;
            MapShowDrivers = MapShowDriversDefault;
            NotificationCount = NotificationCountDefault;
            HasSelections = keepSelections;
            LanguageToUse = LanguageToUseDefault;
            HasUSARulesetInUse = HasUSARulesetInUseDefault;
        }


        /// <summary>
        /// Same profile reset as in Clear, without touching any other setting.
        /// </summary>
        public void ClearUserProfile()
            => UserProfile = null;

        #region My Places Setting
        private const string ClusteringKey = "HasClustering";
        private const bool ClusteringDefault = true;
        #endregion

        public bool Clustering
        {
            get => AppSettings.GetValueOrDefault(ClusteringKey, ClusteringDefault);
            set => AppSettings.AddOrUpdateValue(ClusteringKey, value);
        }

        #region My Assets Setting
        private const string MaxAssetsSelectedKey = "MaxAssetsSelected";
        private const bool MaxAssetsSelectedDefault = false;
        public bool MaxAssetsSelected
        {
            get => AppSettings.GetValueOrDefault(MaxAssetsSelectedKey, MaxAssetsSelectedDefault);
            set => AppSettings.AddOrUpdateValue(MaxAssetsSelectedKey, value);
        }
        #endregion

        #region My Drivers Setting
        private const string MaxDriversSelectedKey = "MaxDriversSelected";
        private const bool MaxDriversSelectedDefault = false;
        public bool MaxDriversSelected
        {
            get => AppSettings.GetValueOrDefault(MaxDriversSelectedKey, MaxDriversSelectedDefault);
            set => AppSettings.AddOrUpdateValue(MaxDriversSelectedKey, value);
        }
        #endregion

        #region US Rules of the road
        private const string SelectedLabelsKey = "SelectedLabels";
        private const string SelectedLabelsDefault = "";

        private const string HasUSARulesetInUseKey = "HasUSAReulesetInUse";
        private const bool HasUSARulesetInUseDefault = false;

        public bool HasUSARulesetInUse
        {
            get => AppSettings.GetValueOrDefault(HasUSARulesetInUseKey, HasUSARulesetInUseDefault);
            set => AppSettings.AddOrUpdateValue(HasUSARulesetInUseKey, value);
        }

        /// <summary>
        /// Stored as each option's JSON followed by '-', and parsed back by splitting on '-'. For
        /// example, two options save as "{...}-{...}-", which splits into three parts; the trailing
        /// empty part is skipped.
        /// </summary>
        public List<AssetsLabelsOptions> SelectedMapLabels
        {
            get
            {
                // Parsed only once. Afterwards the same list instance is returned, so in-place
                // edits change the cached list but reach the store only when the setter runs.
                if (_selectedMapLabels == null)
                {
                    _selectedMapLabels = new List<AssetsLabelsOptions>();

                    var asText = AppSettings.GetValueOrDefault(SelectedLabelsKey, SelectedLabelsDefault);

                    var options = asText.Split('-');

                    foreach (var line in options)
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            var option = JsonConvert.DeserializeObject<AssetsLabelsOptions>(line, new JsonSerializerSettings
                            {
                                NullValueHandling = NullValueHandling.Ignore
                            });

                            _selectedMapLabels.Add(option);
                        }
                    }
                }

                return _selectedMapLabels;
            }

            set
            {
                // The value must not be null, because enumerating null throws. An empty list
                // stores empty text, which reads back as an empty list.
                _selectedMapLabels = value;

                StringBuilder builder = new StringBuilder();

                foreach (var option in value)
                {
                    builder.Append(JsonConvert.SerializeObject(option));
                    builder.Append("-");
                }

                AppSettings.AddOrUpdateValue(SelectedLabelsKey, builder.ToString());
            }
        }
        #endregion

        public SystemUserType SystemUserType { get; set; }

    }
}
