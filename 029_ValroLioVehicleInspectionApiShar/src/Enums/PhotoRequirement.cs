/*
 * The values match the first three of CommentRequirement, OnFail 0 to Optional 2.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum PhotoRequirement
{
    OnFail,
    Always,
    Optional
};
