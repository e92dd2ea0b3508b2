/*
 * Holds a colour string with a selection flag for picking a tracking colour.
 */
namespace TalsaTix.Fleet.Common
{
    public class TrackingColourEntity
    {
        public string Colour { get; set; }
        public bool Selected { get; set; }
    }
}
