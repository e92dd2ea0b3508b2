/*
 * General is 0 and so is the value of an unset InspectionSection field.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum InspectionSection
{
    General,
    Engine,
    Inside,
    Outside
};
