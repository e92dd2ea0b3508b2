/*
 * Names a colour with an integer Id and a HexCode string. HexCode's format is not checked.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations
{
    public class ModelLocationColour : ModelBase
    {
        public ModelLocationColour()
        {
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string HexCode { get; set; }
    }
}
