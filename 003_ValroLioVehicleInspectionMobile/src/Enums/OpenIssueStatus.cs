/*
 * Open is 0, ApprovalRequired 1 and Resolved 2, by declaration order.
 */
namespace ValroLio.VehicleInspection.Mobile.Enums;

public enum OpenIssueStatus
{
    Open,
    ApprovalRequired,
    Resolved
}
