/*
 * A selectable trip classification with string Id and display name.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class TripClassificationEntity
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public bool Selected { get; set; }
    }
}
