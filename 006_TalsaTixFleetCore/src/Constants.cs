using TalsaTix.Mobile.Core.WebApi.Shared.Constants;

namespace TalsaTix.Fleet.Core
{
    public static class Constants
    {
        public const string CHECK_DRAWABLE_ON = "talsatix_btn_check_on_holo_light";
        public const string CHECK_DRAWABLE_OFF = "talsatix_btn_check_off_holo_light";
    }

    /// <summary>
    /// Permissions worked out on the device from others; Ids follow those of CorePermissions.
    /// </summary>
    public static class SharedPermissionConstants
    {
        /// <summary>
        /// Held when both CAN_CREATE_COST and CAN_CREATE_FUEL are.
        /// </summary>
        public static readonly PairedPermission CAN_CREATE_COST_AND_FUEL = new PairedPermission { Id = 25 };
    }

    /// <summary>
    /// The app's ordinals for app-bar buttons.
    /// </summary>
    public enum AppBarButtonId
    {
        ButtonSave = 1
    }

    /// <summary>
    /// Trip view modes: whose trips are shown.
    /// </summary>
    public static class DisplayType
    {
        public const int Asset = 0;
        public const int Driver = 1;
    }

    public static class RunningMode
    {
        /// <summary>
        /// The day the device token was last sent to the server.
        /// </summary>
        public static DateTime TokenDate { get; set; }
    }
}
