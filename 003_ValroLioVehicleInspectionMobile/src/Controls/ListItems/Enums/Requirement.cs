namespace ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;

/// <summary>
/// When a comment or photo is asked for on a checklist step; cast by number from
/// CommentRequirement / PhotoRequirement (OnFail, Always, Optional, Hide).
/// </summary>
public enum Requirement
{
    OnlyOnFail,
    Always,
    Optional,
    Hide
}
