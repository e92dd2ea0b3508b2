/*
 * Pass is 0 and MobileNumber is 3, which is the same number MobileNumber has in StepType.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum StepResultType
{
    Pass,
    Fail,
    Answer,
    MobileNumber,
};
