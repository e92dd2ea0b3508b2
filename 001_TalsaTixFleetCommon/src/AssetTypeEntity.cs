namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Picker row for asset types; Selected is screen state.
    /// </summary>
    public class AssetTypeEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public bool Selected { get; set; }
    }
}
