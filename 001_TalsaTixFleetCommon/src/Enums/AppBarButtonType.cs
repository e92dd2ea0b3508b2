/*
 * Names each kind of app bar button by a fixed integer from 0 to 37, kept in sequence, and groups
 * back, save, plus, check box and tool buttons.
 */
namespace TalsaTix.Fleet.Common.Enums
{
    public enum AppBarButtonType
    {
        // Do not change the order/sequence
        Back = 0,
        CancelImage = 1,
        Profile = 2,
        SelectionCheckBox = 3,
        SelectionCheckBoxArrears = 4,
        SelectionCheckBoxSuspended = 5,
        DeselectCheckBox = 6,
        PlusButton = 7,
        PlusButtonDisabled = 8,
        SpannerButton = 9,
        RefreshButton = 10,
        GreenSaveTick = 11,
        GreySaveTick = 12,
        DeleteButton = 13,
        SitesButton = 14,
        EditPencilButton = 15,
        MoreButton = 16,
        Save = 17,
        /// <summary>
        /// BackButton and BackArrow are separate values from Back at 0, so a check for Back matches
        /// neither of them.
        /// </summary>
        BackButton = 18,
        BackArrow = 19,
        Accept = 20,
        Action = 21,
        Close = 22,
        CrossButton = 23,
        DeleteText = 24,
        DirtyCheckBack = 25,
        DirtyCheckSave = 26,
        /// <summary>
        /// DisabledPlusButton at 27 is a different value from PlusButtonDisabled at 8, so code
        /// testing one never matches the other.
        /// </summary>
        DisabledPlusButton = 27,
        Done = 28,
        Edit = 29,
        ExclamationButton = 30,
        FavouritesButton = 31,
        Icon = 32,
        Rule = 33,
        RuleDisabled = 34,
        Sites = 35,
        TaskListButton = 36,
        UserDp = 37
    }
}
