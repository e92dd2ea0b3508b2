namespace ValroLio.VehicleInspection.Mobile.Controls.Buttons.Enums;

/// <summary>
/// Pass and fail buttons for a pass/fail step; a pencil for a step answered in text.
/// </summary>
public enum CheckListButtonType
{
    PassAndFail,
    Pencil
}
