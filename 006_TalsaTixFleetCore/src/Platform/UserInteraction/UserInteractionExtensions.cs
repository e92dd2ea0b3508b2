/*
 * Checks and requests a set of runtime permissions through the Plugin.Permissions library and
 * reports each outcome as a PermissionResponse. Each request is first checked on its own, with a
 * rationale alert where the platform wants one. All permissions not yet granted are then requested
 * in one batch, and the results are written back. If any result is Denied, the user is offered the
 * settings screen; accepting it turns every response into ShowingOpenSettings.
 */
namespace TalsaTix.Fleet.Core.Platform.UserInteraction
{
    using Plugin.Permissions;
    using Plugin.Permissions.Abstractions;
    using TalsaTix.Fleet.Common.Enums;
    using TalsaTix.Fleet.Common.Models;
    using TalsaTix.Fleet.Language;
    using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public static class UserInteractionExtensions
    {
        public static async Task<Dictionary<Permission, PermissionResponse>> CheckPermission(this IUserInteraction userInteraction, params PermissionRequest[] requests)
        {
            var permissionStatuses = new List<PermissionState>();
            foreach (var request in requests)
            {
                var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(request.Permission).ConfigureAwait(true);
                // The rationale alert is awaited, so the prompts appear one at a time, in request
                // order, before any system dialog.
                if (permissionStatus != PermissionStatus.Granted && await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(request.Permission).ConfigureAwait(true))
                {
                    await userInteraction.AlertAsync(request.RationaleMessage, request.RationaleTitle, LanguageResolver.Ok).ConfigureAwait(true);
                }
                

                permissionStatuses.Add(PermissionState.NewResponse(request, permissionStatus));
            }

            // Permissions that are already granted stay out of the batch, so their checked status
            // is also their final one.
            var permissionStatusToBeChecked = permissionStatuses.Where(x => x.Status != PermissionStatus.Granted).Select(x => x.Request.Permission).ToArray();
            var permissionResults = await CrossPermissions.Current.RequestPermissionsAsync(permissionStatusToBeChecked).ConfigureAwait(true);
            foreach (var pair in permissionResults)
            {
                // Find takes the first state with this permission. If a permission appears in two
                // requests, only the first entry is updated, and the dictionary Add below throws
                // on the repeated key.
                var foundItem = permissionStatuses.Find(x => x.Permission == pair.Key);
                if (foundItem != null)
                {
                    foundItem.Status = pair.Value;
                }
            }

            var hasShowSettings = false;
            // Only the first Denied entry, in request order, supplies the settings prompt text;
            // Disabled or Restricted results never raise the prompt.
            var deniedPermissions = permissionStatuses.Find(x => x.Status == PermissionStatus.Denied);
            if (deniedPermissions != null)
            {
                await userInteraction.ConfirmAsync(deniedPermissions.Request.SettingsMessage, deniedPermissions.Request.SettingsTitle, LanguageResolver.Settings, LanguageResolver.Cancel, () =>
                {
                    hasShowSettings = true;
                    CrossPermissions.Current.OpenAppSettings();
                }).ConfigureAwait(false);
            }

            var permissionStatusResponse = new Dictionary<Permission, PermissionResponse>();

            foreach (var permissionStatus in permissionStatuses)
            {
                permissionStatusResponse.Add(permissionStatus.Permission, permissionStatus.Status.Convert(hasShowSettings));
            }

            return permissionStatusResponse;
        }
    }
}
