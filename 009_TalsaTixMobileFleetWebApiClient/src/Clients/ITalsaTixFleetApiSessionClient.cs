/*
 * Declares the internal session contract on top of ITalsaTixMobileHttpClient. A credential login
 * and a token-based refresh both yield a ModelSystemUserSession, while logout, the password-reset
 * email and the org-session reload return simpler payloads.
 */
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients {
    internal interface ITalsaTixFleetApiSessionClient :
        ITalsaTixMobileHttpClient {
        /// <summary>
        /// Alongside the credentials, takes the org id as a long and the platform as a CoreEnums
        /// value, and rememberMe as a plain bool.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelSystemUserSession>> LoginAsync(string username,
                                                                       string password,
                                                                       bool rememberMe,
                                                                       long orgId,
                                                                       string environmentName,
                                                                       CoreEnums.TalsaTixPlatformType platform);

        Task<ITalsaTixHttpResponseModel<ModelSystemUserSession>> LoginRefreshAsync(string sessionToken);

        /// <summary>
        /// LogoutAsync and ReloadOrgSessionOnChangeAsync take no arguments, so the session they act
        /// on is not passed in by the caller.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> LogoutAsync();

        Task<ITalsaTixHttpResponseModel<string>> SendForgotPasswordEmailAsync(string emailAddress);

        Task<ITalsaTixHttpResponseModel<ModelSystemUserOrgSession>> ReloadOrgSessionOnChangeAsync();
    }
}
