namespace ValroLio.VehicleInspection.Mobile.Enums;

/// <summary>
/// Where a step comment came from; saved as a number in CommentResultData.Source.
/// </summary>
public enum CommentResultSource
{
    Library
}
