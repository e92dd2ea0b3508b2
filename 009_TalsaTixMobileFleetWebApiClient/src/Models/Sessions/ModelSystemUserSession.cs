/*
 * Wraps a ModelSession with the system user and the user type. It derives success and status from
 * the session, so callers need not check for a null session; a null Session reports Fail.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions
{
    public class ModelSystemUserSession : ModelBase
    {
        /// <summary>
        /// MustChooseOrg is a public field, not a property, and it starts true.
        /// </summary>
        public bool MustChooseOrg = true;

        public ModelSystemUserSession()
        {
            Initialise();
        }

        private void Initialise()
        {
            Session = null;
            SystemUser = null;
        }

        public bool IsSuccessful
        {
            // Success needs both a Success status and a non-blank token. A null Session makes the
            // status comparison false.
            get { return Session?.Status == CoreEnums.AuthenticateResultStatus.Success && !string.IsNullOrWhiteSpace(Session?.SessionToken); }
        }

        public CoreEnums.AuthenticateResultStatus Status
        {
            get { return Session?.Status ?? CoreEnums.AuthenticateResultStatus.Fail; }
        }

        public ModelSession Session { get; set; }

        public ModelSystemUser SystemUser { get; set; }

        public CoreEnums.SystemUserType SystemUserType { get; set; }
    }
}
