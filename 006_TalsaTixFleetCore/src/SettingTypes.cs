/*
 * Kinds of settings rows numbered from 0, so an unset value reads as Group.
 */
namespace TalsaTix.Fleet.Core
{
    public enum SettingTypes
    {
        Group = 0,
        Title = 1,
        TextField = 2,
        ToggleSwitch = 3,
        Slider = 4,
        MultiValue = 5
    }
}
