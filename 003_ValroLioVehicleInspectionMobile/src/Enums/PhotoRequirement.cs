/*
 * Cast by number to Requirement; unlike CommentRequirement, it has no Hide member.
 */
namespace ValroLio.VehicleInspection.Mobile.Enums;

public enum PhotoRequirement
{
    OnFail,
    Always,
    Optional
}
