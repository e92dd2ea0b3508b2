/*
 * Login request with credentials, a remember-me flag, an account id, and an optional session
 * token, environment and platform.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Session
{
    public sealed class DtoReqSessionLogin : DtoRequestBase
    {
        public DtoReqSessionLogin()
        {
            UserName = null;
            Password = null;
            // RememberMe defaults to true, so a caller must clear it explicitly to opt out.
            RememberMe = true;
            AccountId = 0;
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool RememberMe { get; set; }

        public long AccountId { get; set; }

        public string SessionToken { get; set; }

        public string EnvironmentName { get; set; }

        public TalsaTixPlatformType PlatformType { get; set; }

        public override string GetParameters()
        {
            // The password is always masked. SessionToken, EnvironmentName and PlatformType are
            // left out of the text.
            return $"{base.GetParameters()}, UserName={UserName}, Password=*******, RememberMe={RememberMe}, AccountId={AccountId}";
        }
    }
}
