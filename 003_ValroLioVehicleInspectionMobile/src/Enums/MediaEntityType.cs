/*
 * The kind of record a photo belongs to: OpenIssue is 0, StepRecord is 1.
 */
namespace ValroLio.VehicleInspection.Mobile.Enums;

public enum MediaEntityType
{
    OpenIssue,
    StepRecord
}
