namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Picker row for countries; Selected is screen state.
    /// </summary>
    public class CountryEntity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int DialingCode { get; set; }
        public bool Selected { get; set; }
    }
}
