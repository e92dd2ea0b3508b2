namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations
{
    /// <summary>
    /// Lookup entry for a location's shape, the model of DtoLocationShapeType.
    /// </summary>
    public class ModelLocationShapeType : ModelBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string EnumName { get; set; }
        public string Image { get; set; }
    }
}
