/*
 * Plain data holder for an organisation summary: numeric Id and ParentId, name, environment name,
 * and the PlatformType and RsoType enum values.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups
{
    public class ModelOrganisation : ModelBase
    {
        public long Id { get; set; }

        public long ParentId { get; set; }

        public string Name { get; set; }

        public string EnvironmentName { get; set; }

        public TalsaTixPlatformType PlatformType { get; set; }

        public TalsaTixRsoType RsoType { get; set; }
    }
}
