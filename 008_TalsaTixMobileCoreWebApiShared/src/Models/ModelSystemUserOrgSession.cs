/*
 * Links a system user type to an organisation detail, starting with the user type set to None and
 * no organisation.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models
{
    public class ModelSystemUserOrgSession : ModelBase
    {
        public ModelSystemUserOrgSession()
        {
            Initialise();
        }

        private void Initialise()
        {
            // OrganisationDetail is not set here, so it stays null until a caller assigns it.
            SystemUserType = SystemUserType.None;
        }

        public SystemUserType SystemUserType { get; set; }

        public ModelOrganisationDetail OrganisationDetail { get; set; }
    }
}
