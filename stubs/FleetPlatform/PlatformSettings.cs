// Stands in for the fleet app's platform Setup: the settings the platform services below read, and their registration in Mvx before App runs.
using MvvmCross;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.DataSecurity;
using TalsaTix.Fleet.Utilities.Platform.Files;
using TalsaTix.Fleet.Utilities.Platform.PictureChooser;
using TalsaTix.Fleet.Utilities.Platform.Scanner;
using TalsaTix.Fleet.Utilities.Platform.Settings;
using TalsaTix.Fleet.Utilities.Platform.System;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;

namespace FleetPlatform
{
    public sealed class PlatformSettings
    {
        // Holds settings.json, key.bin, the cache file and downloads.
        public string Folder { get; init; } = Path.Combine(Environment.CurrentDirectory, "fleet-device");
        // The user's answer to every confirmation.
        public bool ConfirmAnswer { get; init; } = true;
        // The label picked in a pop-up menu; none picked when unset.
        public string DropDownChoice { get; init; }
        // The file a taken or chosen picture is read from.
        public string PictureFile { get; init; }
        // The file a scanned code is read from.
        public string BarcodeFile { get; init; }
        public TextWriter Output { get; init; } = Console.Out;

        public static PlatformSettings FromEnvironment()
        {
            static string Get(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : null;
            var defaults = new PlatformSettings();
            return new PlatformSettings
            {
                Folder = Get("FLEET_DEVICE_FOLDER") ?? defaults.Folder,
                ConfirmAnswer = !string.Equals(Get("FLEET_CONFIRM"), "no", StringComparison.OrdinalIgnoreCase),
                DropDownChoice = Get("FLEET_DROPDOWN_CHOICE"),
                PictureFile = Get("FLEET_PICTURE_FILE"),
                BarcodeFile = Get("FLEET_BARCODE_FILE"),
            };
        }

        public void RegisterPlatformServices()
        {
            Directory.CreateDirectory(Folder);
            Phone.Install();
            var interaction = new UserInteraction(this);
            Mvx.RegisterSingleton<IUserInteraction>(interaction);
            Mvx.RegisterSingleton<IDropDown>(interaction);
            Mvx.RegisterSingleton<IApplicationConfiguration>(new ApplicationConfiguration());
            var system = new SystemServices();
            Mvx.RegisterSingleton<ISystemActions>(system);
            Mvx.RegisterSingleton<ISystemConfiguration>(system);
            Mvx.RegisterSingleton<ITimeFormatUtil>(system);
            Mvx.RegisterSingleton<ISettings>(new FileSettings(Path.Combine(Folder, "settings.json")));
            Mvx.RegisterSingleton<IDataSecurityProvider>(new FileDataSecurity(Path.Combine(Folder, "key.bin")));
            var files = new FileServices(this);
            Mvx.RegisterSingleton<IPictureChooser>(files);
            Mvx.RegisterSingleton<IBarcodeScanner>(files);
            Mvx.RegisterSingleton<IFileHelper>(files);
            Mvx.RegisterSingleton<AbstractStorageUtil>(new StorageUtil(Path.Combine(Folder, "Downloads")));
        }
    }
}
