namespace ValroLio.VehicleInspection.Mobile.Enums;

/// <summary>
/// Same numbers as the API enum; NoAnswer marks a step not answered yet.
/// </summary>
public enum StepResultType
{
    NoAnswer = -1,
    Pass = 0,
    Fail = 1,
    Answer = 2,
    MobileNumber = 3
}
