/*
 * Lists the places an app bar button can go, each with a fixed integer that must keep its order.
 */
namespace TalsaTix.Fleet.Common.Enums
{
    public enum AppBarButtonPosition
    {
        // Do not change the order/sequence
        Left = 0,
        Right = 1,
        ActionBar = 2,
        End = 3,
        LhsFromLeft = 4,
        PageRightFirst = 5,
        PopUp = 6
    }
}
