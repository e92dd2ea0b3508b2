/*
 * PassFail is 0 and MobileNumber is 3; the two question kinds sit between them.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum StepType
{
    PassFail,
    QuestionFreeText,
    QuestionNumeric,
    MobileNumber,
};
