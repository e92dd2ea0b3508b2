/*
 * Describes a site within an organisation, with a breadcrumb string, a default-site flag and a
 * selection flag for pick lists.
 */
namespace TalsaTix.Fleet.Common
{
    public class SiteEntity
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
        public string BreadCrumb { get; set; }
        public bool IsDefaultSite { get; set; }
    }
}
