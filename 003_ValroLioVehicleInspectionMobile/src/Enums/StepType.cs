namespace ValroLio.VehicleInspection.Mobile.Enums;

/// <summary>
/// Same numbers as the API enum, which the converters cast by number.
/// </summary>
public enum StepType
{
    PassFail,
    QuestionFreeText,
    QuestionNumeric,
    MobileNumber
}
