/*
 * Pairs a string id and a name with a selection flag for pick lists.
 */
namespace TalsaTix.Fleet.Common
{
    public class BasicEntity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
