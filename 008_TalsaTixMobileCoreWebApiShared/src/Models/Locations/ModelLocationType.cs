/*
 * Pairs a string Id with a Name. ModelLocationDetail types its LocationType as
 * ModelGenericItemWithStringId instead of this class.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations
{
    public class ModelLocationType : ModelBase
    {
        public ModelLocationType()
        {
        }

        public string Id { get; set; }
        public string Name { get; set; }
    }
}
