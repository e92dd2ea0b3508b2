using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session
{
    /// <summary>
    /// This DTO is set for a mobile client after it has called the identityServer, as well as this Webapi instance for an active OrgId.
    /// The OrgId is then used in further calls to filter data specific to the customers environment (database) and their organisational structure in the portal.
    /// </summary>
    [Serializable]
    public class DtoSystemUserOrgSession : DtoBase
    {
        /// <summary>
        /// The user type starts at 0 and the organisation at null until an organisation is chosen.
        /// </summary>
        public DtoSystemUserOrgSession() => Initialise();

        void Initialise()
        {
            SystemUserType = 0;
            OrganisationDetail = null;
        }

        /// <summary>
        /// Use this property to determine what permissions the user has. See DtoSystemUserTypeEnum for min max values
        /// </summary>
        public byte SystemUserType { get; set; }
        /// <summary>
        /// Uses the organisational hierarchical used in the TalsaTix portal. The organisationalId is the key for filtering all or customised data
        /// </summary>
        public DtoOrganisationDetail OrganisationDetail { get; set; }
    }
}
