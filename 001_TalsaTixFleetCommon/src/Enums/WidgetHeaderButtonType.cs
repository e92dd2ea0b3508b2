namespace TalsaTix.Fleet.Common.Enums
{
    public enum WidgetHeaderButtonType
    {
        // Do not change the order
        Back = 0,
        /// <summary>
        /// Settings is 1 because it follows Back.
        /// </summary>
        Settings,
        SettingsButton,
        BackButton
    }
}
