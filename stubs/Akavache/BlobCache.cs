// Stands in for Akavache's BlobCache (Akavache): the shared LocalMachine (persisted) and InMemory caches.
using System.Reflection;

namespace Akavache
{
    public static class BlobCache
    {
        static IBlobCache _localMachine, _inMemory;

        public static string ApplicationName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";

        // Until replaced, LocalMachine is a file in the application's folder under the user's local data.
        public static IBlobCache LocalMachine
        {
            get => LazyInitializer.EnsureInitialized(ref _localMachine, () => new PersistentBlobCache(Path.Combine(CacheFolder, "blobs.db")));
            set => _localMachine = value;
        }

        public static IBlobCache InMemory => LazyInitializer.EnsureInitialized(ref _inMemory, () => new InMemoryBlobCache());

        public static void EnsureInitialized() => Directory.CreateDirectory(CacheFolder);

        static string CacheFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName);
    }
}
