/*
 * A selectable unit type item with integer Id, name and selection flag.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class UnitTypeEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
