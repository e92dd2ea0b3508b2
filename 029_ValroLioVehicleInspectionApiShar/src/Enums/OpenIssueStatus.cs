/*
 * Open is 0, so an unset OpenIssueStatus field reads as Open.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum OpenIssueStatus
{
    Open,
    ApprovalRequired,
    Resolved
};
