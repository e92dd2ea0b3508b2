/*
 * OpenIssue is 0 and StepRecord is 1; MediaBaseDto uses this enum as its Entity kind.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;

namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum MediaEntityType
{
    OpenIssue,
    StepRecord,
};
