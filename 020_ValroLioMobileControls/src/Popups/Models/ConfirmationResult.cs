namespace ValroLio.Mobile.Controls.Popups.Models;

/// <summary>
/// The confirm popup answers Yes, No or Cancel; callers read an acceptance as Yes, Confirmed, Accept or Ok, which are one value.
/// </summary>
public enum ConfirmationResult
{
    Cancel,
    Yes,
    No,
    Confirmed = Yes,
    Accept = Yes,
    Ok = Yes
}
