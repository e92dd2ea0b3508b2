/*
 * An asset type with an integer Id, a Name and an Image string. Initialise sets them to 0 and
 * null, which matches their default values.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelAssetType : ModelBase
    {
        public ModelAssetType()
        {
            Initialise();
        }
        
        private void Initialise()
        {
            Id     = 0;
            Name   = null;
            Image  = null;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
    }
}
