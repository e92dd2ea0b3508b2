/*
 * Contract for login, auto-login, logout, session resumption, device-token registration, cache
 * clearing and session-token updates.
 */
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using System;

namespace TalsaTix.Fleet.Core.Managers
{
    public interface IAuthenticationManager
    {
        Task Logout();
        /// <summary>
        /// Only username, password, rememberMe and server are required; autoLogin, mustClearData
        /// and resetToken all default to false.
        /// </summary>
        Task<CoreEnums.AuthenticateResultStatus> Login(
            string username, 
            string password, 
            bool rememberMe, 
            ModelServerEnvironment server, 
            bool autoLogin = false, 
            bool mustClearData = false, 
            bool resetToken = false
        );

        Task<CoreEnums.AuthenticateResultStatus> TryAutoLoginAsync(bool resetToken);
        Task<Out> ResumeSession<Out>(Func<Out> callback);
        Task StoreDeviceToken();
        Task RemoveDeviceToken();
        Task ClearCache();

        /// <summary>
        /// These two members form a pair: IsFirstTimeFor_17_15 queries the state and
        /// SetupFirstTimeFor_17_15 performs the setup, each returning a bool.
        /// </summary>
        Task<bool> SetupFirstTimeFor_17_15();
        Task<bool> IsFirstTimeFor_17_15();

        void UpdateSessionToken(string sessionToken);
    }
}
