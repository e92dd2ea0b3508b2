/*
 * Clears or rebuilds the app's local data and reports any exception through ErrorHandler instead
 * of passing it to the caller. ClearData does the full reset: stored user data and selections,
 * user settings flags, the application badge and the caches of five managers. ClearUserData
 * removes only user data, and RecreateDatabase rebuilds the database synchronously.
 */
using System;
using System.Threading.Tasks;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;

namespace TalsaTix.Fleet.Core.Managers
{
    /// <summary>
    /// Holds the other managers only so that ClearData can invalidate their caches after the stored
    /// data is removed.
    /// </summary>
    public class DataManager : IDataManager
    {
        private readonly IUserSettings _userSettings;
        private readonly IApplicationConfiguration _appConfigService;
        private readonly IDataController _dataContext;

        private readonly IPositionManager _positionManager;
        private readonly INotificationManager _notificationManager;
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly IEventManager _eventManager;


        public DataManager(IUserSettings userSettings, IApplicationConfiguration appConfigService, IDataController dataContext, IPositionManager positionManager, INotificationManager notificationManager, IAssetManager assetManager, IDriverManager driverManager, IEventManager eventManager)
        {
            _userSettings = userSettings;
            _appConfigService = appConfigService;
            _dataContext = dataContext;
            _positionManager = positionManager;
            _notificationManager = notificationManager;
            _assetManager = assetManager;
            _driverManager = driverManager;
            _eventManager = eventManager;
        }

        /// <summary>
        /// Steps run strictly in order inside one try, so an exception at any step skips all later
        /// ones; for example, if ClearSelections throws, the settings, badge and caches are left
        /// unchanged.
        /// </summary>
        public async Task ClearData()
        {
            try
            {
                await _dataContext.ClearUserData();
                await _dataContext.ClearSelections();
                // The two flags are set before _userSettings.Clear(false) is called.
                _userSettings.MustDeRegister = true;
                _userSettings.HasSelections = false;

                _userSettings.Clear(false);

                _appConfigService.ResetApplicationBadge();

                // Invalidating after the store is cleared keeps these managers from going on
                // returning data read before the clear.
                _positionManager.InvalidateCache();
                _notificationManager.InvalidateCache();
                _assetManager.InvalidateCache();
                _driverManager.InvalidateCache();
                _eventManager.InvalidateCache();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(LanguageResolver.ClearDataError, ex, GetType().Name,
                    Utility.GetMethodName());
            }
        }

        public async Task ClearUserData()
        {
            try
            {
                await _dataContext.ClearUserData();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(LanguageResolver.ClearUserDataError, ex, GetType().Name,
                    Utility.GetMethodName());
            }
        }

        /// <summary>
        /// Synchronous, unlike the other two members; a failure is reported with the same
        /// ClearDataError message that ClearData uses.
        /// </summary>
        public void RecreateDatabase()
        {
            try
            {
                _dataContext.RecreateDatabase();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(LanguageResolver.ClearDataError, ex, GetType().Name,
                    Utility.GetMethodName());
            }
        }
    }
}
