/*
 * Implicit values start at 0, so OnFail is the value of an unset field.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum CommentRequirement
{
    OnFail,
    Always,
    Optional,
    Hide
};
