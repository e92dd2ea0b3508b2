/*
 * Holds the result of authenticating: a status, user name, session token and account id. A new
 * instance starts as Fail, with a null name and token and account 0, so a successful result has to
 * be set explicitly.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions
{
    public class ModelSession : ModelBase
    {
        public ModelSession()
        {
            Initialise();
        }

        private void Initialise()
        {
            Status = CoreEnums.AuthenticateResultStatus.Fail;
            UserName = null;
            SessionToken = null;
            AccountId = 0;
        }

        public CoreEnums.AuthenticateResultStatus Status { get; set; }

        public string UserName { get; set; }

        public string SessionToken { get; set; }

        public long AccountId { get; set; }
    }
}
