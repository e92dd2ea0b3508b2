using Plugin.Permissions.Abstractions;

namespace TalsaTix.Fleet.Common.Models
{
    /// <summary>
    /// An immutable permission request. It can only be built through NewRequest.
    /// </summary>
    public class PermissionRequest
    {
        public Permission Permission { get; private set; }
        public string SettingsMessage { get; private set; }
        public string SettingsTitle { get; private set; }
        public string RationaleMessage { get; private set; }
        public string RationaleTitle { get; private set; }

        /// <summary>
        /// The constructor is private so that every instance goes through a factory method.
        /// </summary>
        private PermissionRequest()
        { }

        /// <summary>
        /// This method is used to create a new request for permission, the default dialog will be used. 
        /// </summary>
        /// <param name="permission"> The permission for the request </param>
        /// <param name="rationaleMessage"> The message to explain why the permission for the permission is required</param>
        public static PermissionRequest NewRequest(Permission permission, string rationaleMessage, string settingsMessage)
        {
            return new PermissionRequest
            {
                Permission = permission,
                RationaleMessage = rationaleMessage,
                SettingsMessage = settingsMessage
            };
        }

        /// <summary>
        /// This method is used to create a request, providing the rationale and settings message to provide for all platforms. 
        /// </summary>
        /// <param name="permission"> The permission for the request </param>
        /// <param name="rationaleMessage"> The message to explain why the permission for the permission is required</param>
        /// <param name="rationaleTitle"> The title of the alert to display for android</param>
        /// <param name="settingsMessage"> The message to display to the user to explain why the user should go to the settings and enable the permission</param>
        /// <param name="settingsTitle"> The title to display for android</param>
        /// <returns></returns>
        public static PermissionRequest NewRequest(Permission permission, string rationaleMessage, string rationaleTitle, string settingsMessage, string settingsTitle)
        {
            return new PermissionRequest
            {
                Permission = permission,
                RationaleMessage = rationaleMessage,
                RationaleTitle = rationaleTitle,
                SettingsMessage = settingsMessage,
                SettingsTitle = settingsTitle
            };
        }
    }
}
