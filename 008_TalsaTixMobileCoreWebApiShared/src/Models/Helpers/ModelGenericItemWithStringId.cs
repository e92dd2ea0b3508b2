/*
 * Pairs a string Id with a Description. Name has no storage of its own and reads and writes
 * Description, so setting either one changes what both return.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelGenericItemWithStringId : ModelBase
    {
        public string Id { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Synonymous with Description
        /// </summary>
        public string Name { get { return Description; } set { Description = value; } }

        public ModelGenericItemWithStringId()
        {
        }
    }
}
