// Stands in for the phone's MAUI Essentials device info and display (Microsoft.Maui.Devices DeviceInfo, DeviceDisplay): installed through their SetCurrent, as the platform does.
using System.Reflection;
using Microsoft.Maui.Devices;

namespace FleetPlatform
{
    public sealed class Phone : IDeviceInfo, IDeviceDisplay
    {
        static readonly Phone Current = new();
        DisplayInfo _display = new(1080, 2340, 3, DisplayOrientation.Portrait, DisplayRotation.Rotation0);

        public static void Install()
        {
            foreach (var type in new[] { typeof(DeviceInfo), typeof(DeviceDisplay) })
                type.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [Current]);
        }

        internal static void SetOrientation(bool landscape)
        {
            var d = Current._display;
            var (w, h) = landscape ? (Math.Max(d.Width, d.Height), Math.Min(d.Width, d.Height)) : (Math.Min(d.Width, d.Height), Math.Max(d.Width, d.Height));
            Current._display = new DisplayInfo(w, h, d.Density, landscape ? DisplayOrientation.Landscape : DisplayOrientation.Portrait,
                landscape ? DisplayRotation.Rotation90 : DisplayRotation.Rotation0);
            Current.MainDisplayInfoChanged?.Invoke(Current, new DisplayInfoChangedEventArgs(Current._display));
        }

        /// <summary>
        /// These fixed values describe a virtual Android 14 phone, whatever the host is, while MAUI
        /// reports the real device.
        /// </summary>
        public string Model => "FleetHost";
        public string Manufacturer => "Stand-in";
        public string Name => Environment.MachineName;
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public Microsoft.Maui.Devices.DeviceType DeviceType => Microsoft.Maui.Devices.DeviceType.Virtual;

        /// <summary>
        /// The value is only stored here, while MAUI keeps the screen awake while it is true.
        /// </summary>
        public bool KeepScreenOn { get; set; }
        public DisplayInfo MainDisplayInfo => _display;
        public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }
}
