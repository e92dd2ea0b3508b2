/*
 * Requirement is cast from this by number, so keep the member orders matching.
 */
namespace ValroLio.VehicleInspection.Mobile.Enums;

public enum CommentRequirement
{
    OnFail,
    Always,
    Optional,
    Hide
}
