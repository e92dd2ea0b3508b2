// Stands in for the platform's camera, photo library, barcode scanner, file access and device storage (IPictureChooser, IBarcodeScanner, IFileHelper, AbstractStorageUtil): files named by the settings.
using Akavache;
using MvvmCross;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities.Platform.Files;
using TalsaTix.Fleet.Utilities.Platform.PictureChooser;
using TalsaTix.Fleet.Utilities.Platform.Scanner;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;

namespace FleetPlatform
{
    public sealed class FileServices : IPictureChooser, IBarcodeScanner, IFileHelper
    {
        readonly PlatformSettings _settings;
        public FileServices(PlatformSettings settings) => _settings = settings;

        public Task<byte[]> TakePictureAsync(object sender) => ChoosePictureFromLibraryAsync(sender);

        public async Task<byte[]> ChoosePictureFromLibraryAsync(object sender)
            => File.Exists(_settings.PictureFile) ? await File.ReadAllBytesAsync(_settings.PictureFile) : Array.Empty<byte>();

        // The code is read at once; with no file nothing is read, as when the scan times out.
        public async Task<string> ScanContinuouslyAsync(int timeoutSeconds)
            => File.Exists(_settings.BarcodeFile) ? (await File.ReadAllTextAsync(_settings.BarcodeFile)).Trim() : null;

        public IBlobCache FetchBlobCache() => new PersistentBlobCache(Path.Combine(_settings.Folder, "cache.db"));
    }

    public sealed class StorageUtil : AbstractStorageUtil
    {
        static readonly HttpClient Http = new();
        readonly string _downloads;
        public StorageUtil(string downloads) => _downloads = downloads;

        public override async Task<string> DownloadFile(string url, string folder, string fileName)
        {
            try
            {
                var data = await Http.GetByteArrayAsync(OnServer(url));
                var dir = Path.Combine(_downloads, folder ?? "");
                Directory.CreateDirectory(dir);
                var path = Path.Combine(dir, fileName);
                await File.WriteAllBytesAsync(path, data);
                return path;
            }
            catch (HttpRequestException) { return null; }
        }

        // The app asks for its server's media at https://{server's friendly name}/...: a server reached over plain http (the
        // fleet API stand-in) is asked at its own address.
        static string OnServer(string url)
        {
            var server = Mvx.Resolve<IUserSettings>().CurrentServer;
            var named = $"https://{server?.FriendlyName}/";
            return server?.PeregrineUrl is { } api && api.StartsWith("http://") && url.StartsWith(named) ? $"{api.TrimEnd('/')}/{url[named.Length..]}" : url;
        }

        // No video decoder here: no preview is made.
        public override Task<string> CreateVideoPreview(string url) => Task.FromResult<string>(null);
    }
}
