/*
 * Extends the site summary fields with a description and a time zone. It does not derive from the
 * site summary, so a change to either class is not picked up by the other.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups
{
    [Serializable]
    public class DtoSiteDetail : DtoBase
    {
        public DtoSiteDetail()
        {
            IsDefaultSite = false;
        }
        
        public Int64 Id { get; set; }
        public Int64 OrgId { get; set; }
        public String Name { get; set; }
        public String BreadCrumb { get; set; }
        public String Description { get; set; }
        public String TimeZone { get; set; }
        public Boolean IsDefaultSite { get; set; }
    }
}
