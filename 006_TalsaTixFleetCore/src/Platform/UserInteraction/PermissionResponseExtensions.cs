/*
 * Maps a plugin permission status to the app's PermissionResponse, one member to the member of the
 * same name, unless the caller says the settings screen was opened.
 */
namespace TalsaTix.Fleet.Core.Platform.UserInteraction
{
    using Plugin.Permissions.Abstractions;
    using TalsaTix.Fleet.Common.Enums;
    using System;

    public static class PermissionResponseExtensions
    {
        public static PermissionResponse Convert(this PermissionStatus permissionStatus, bool hasShowSettings)
        {
            // The settings flag wins over any status. Once the user was sent to the app settings,
            // every status, Granted included, maps to ShowingOpenSettings.
            if (hasShowSettings)
            {
                return PermissionResponse.ShowingOpenSettings;
            }

            switch (permissionStatus)
            {
                case PermissionStatus.Unknown:
                    {
                        return PermissionResponse.Unknown;
                    }

                case PermissionStatus.Granted:
                    {
                        return PermissionResponse.Granted;
                    }

                case PermissionStatus.Denied:
                    {
                        return PermissionResponse.Denied;
                    }

                case PermissionStatus.Disabled:
                    {
                        return PermissionResponse.Disabled;
                    }

                case PermissionStatus.Restricted:
                    {
                        return PermissionResponse.Restricted;
                    }

                default:
                    // Any status value outside the five handled members lands here and throws,
                    // instead of being mapped to Unknown.
                    throw new ArgumentOutOfRangeException($"No matching {nameof(PermissionStatus)} found for {permissionStatus}");
            }
        }
    }
}
