namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Picker row for config groups; Selected is screen state.
    /// </summary>
    public class ConfigGroupEntity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool Selected { get; set; }
    }
}
