namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Picker row for languages; Selected is screen state.
    /// </summary>
    public class LanguageEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
