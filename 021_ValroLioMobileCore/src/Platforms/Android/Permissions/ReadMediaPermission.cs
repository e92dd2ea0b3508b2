using static Microsoft.Maui.ApplicationModel.Permissions;

namespace ValroLio.Mobile.Core.Platforms.Android.Permissions
{
    /// <summary>
    /// Android 13+ storage access, needed both for images and for video at runtime.
    /// </summary>
    internal class ReadMediaPermission : BasePlatformPermission
    {
#if ANDROID
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
        [
            (global::Android.Manifest.Permission.ReadMediaVideo, true),
            (global::Android.Manifest.Permission.ReadMediaImages, true),
        ];
#endif
    }
}
