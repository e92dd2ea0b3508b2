/*
 * Holds a state's string id, display name and abbreviation.
 */
namespace TalsaTix.Fleet.Common
{
    public class CountryStateEntity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }
}
