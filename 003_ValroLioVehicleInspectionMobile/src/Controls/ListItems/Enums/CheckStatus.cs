/*
 * CheckListItem fills its pass or fail button when Status is Passed or Failed.
 */
namespace ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;

public enum CheckStatus
{
    None,
    NotActioned,
    Passed,
    Failed
}
