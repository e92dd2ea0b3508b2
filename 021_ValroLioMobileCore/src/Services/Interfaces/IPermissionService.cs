/*
 * Contract that checks and requests location, camera and storage permissions and counts denials
 * per permission type. It raises events carrying that type when settings or a rationale should be
 * shown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace ValroLio.Mobile.Core.Services.Interfaces
{
    public interface IPermissionService
    {
        event EventHandler<Type> PromptUserToEnableSettings;
        event EventHandler<Type> ShowRationaleInfo;
        Task<PermissionStatus> CheckAndRequestLocationPermission();
        Task<PermissionStatus> CheckAndRequestCameraPermission();
        Task<PermissionStatus> CheckAndRequestStoragePermission();
        int GetDenialCount<TPermission>();
    }
}
