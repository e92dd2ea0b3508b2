/*
 * Numbers follow declaration order: Critical is 0 and NotApplicable is 3.
 */
namespace ValroLio.VehicleInspection.Mobile.Enums;

public enum Criticality
{
    Critical,
    Major,
    Minor,
    NotApplicable
}
