/*
 * Data holder for a site of an organisation. The constructor sets Id and OrgId to 0, their default
 * value, so a new instance carries 0 for both until assigned.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups
{
    public class ModelSite : ModelBase
    {
        public ModelSite()
        {
            Id = 0;
            OrgId = 0;
        }

        public long Id { get; set; }

        public long OrgId { get; set; }

        public string Name { get; set; }

        public string BreadCrumb { get; set; }

        public string Description { get; set; }

        public string TimeZone { get; set; }

        public bool IsDefaultSite { get; set; }
    }
}
