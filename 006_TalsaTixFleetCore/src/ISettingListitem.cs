/*
 * Settings list row with a selection flag, a name and a display label.
 */
namespace TalsaTix.Fleet.Core
{
    public interface ISettingListitem
    {
        bool IsSelected { get; set; }
        string Name { get; set; }
        string Label { get; set; }
    }
}
