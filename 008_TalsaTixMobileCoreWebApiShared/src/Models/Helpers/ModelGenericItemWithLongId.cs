/*
 * Pairs a long Id with a Description and a long OrgId. It has no defaults and no logic.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelGenericItemWithLongId : ModelBase
    {
        public long OrgId { get; set; }
        public long Id { get; set; }
        public string Description { get; set; }

        public ModelGenericItemWithLongId()
        {
        }
    }
}
