/*
 * FailCritical is 0 and Pass is 3, so an unset status reads as FailCritical.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum InspectionStatus
{
    FailCritical,
    PendingMajor,
    PassMinor,
    Pass
};
