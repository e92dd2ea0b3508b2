using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Organisation for lists and selection; Selected is screen state.
    /// </summary>
    public class OrganisationEntity
    {
        public long Id { get; set; }
        public long ParentId { get; set; }
        public string Name { get; set; }
        public string EnvironmentName { get; set; }
        public CoreEnums.TalsaTixPlatformType PlatformType { get; set; }
        public bool Selected { get; set; }
    }
}
