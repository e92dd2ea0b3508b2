/*
 * Describes an organisation's saved location, its address, whether event notifications include it,
 * and its shape, with radius and opacity held as strings.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class LocationDetailEntity
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public bool IncludeInEventNotifications { get; set; }

        public string Radius { get; set; }
        public string Opacity { get; set; }
        public string ShapeId { get; set; }
    }
}
