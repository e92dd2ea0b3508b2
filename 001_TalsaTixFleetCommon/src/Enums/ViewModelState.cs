/*
 * Lists view model states, numbered 0 to 7 by order; Initial and Init differ.
 */
namespace TalsaTix.Fleet.Common.Enums
{
    public enum ViewModelState
    {
        Initial,
        Reselection,
        View,
        Selection,
        Tabbed,
        Edit,
        Init,
        Root
    }
}
