/*
 * Describes one site within an organisation for selection lists. The constructor sets
 * IsDefaultSite to false, which matches the bool default.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups
{
    [Serializable]
    public class DtoSite : DtoBase
    {
        public DtoSite()
        {
            IsDefaultSite = false;
        }
        //Sites
        public Int64 Id { get; set; }
        public Int64 OrgId { get; set; }
        public String Name { get; set; }
        public String BreadCrumb { get; set; }
        public Boolean IsDefaultSite { get; set; }
    }
}
