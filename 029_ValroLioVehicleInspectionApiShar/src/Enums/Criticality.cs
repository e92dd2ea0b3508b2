/*
 * Critical is 0, so an unset Criticality field reads as Critical.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum Criticality
{
    Critical,
    Major,
    Minor,
    NotApplicable
};
