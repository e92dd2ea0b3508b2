/*
 * Same shape as ModelSite, except that the key is named SiteId. The constructor sets SiteId and
 * OrgId to 0, their default value.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups
{
    public class ModelSiteDetail : ModelBase
    {
        public ModelSiteDetail()
        {
            SiteId = 0;
            OrgId = 0;
        }

        public long SiteId { get; set; }

        public long OrgId { get; set; }

        public string Name { get; set; }

        public string BreadCrumb { get; set; }

        public string Description { get; set; }

        public string TimeZone { get; set; }

        public bool IsDefaultSite { get; set; }
    }
}
