/*
 * Holds an icon string with a selection flag for picking a tracking icon.
 */
namespace TalsaTix.Fleet.Common
{
    public class TrackingIconEntity
    {
        public string Icon { get; set; }
        public bool Selected { get; set; }
    }
}
