// Stands in for FFImageLoading's ImageService (FFImageLoading, FFImageLoading.Cache): this build loads no images through it, so there is no cache to invalidate.
using FFImageLoading.Cache;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new();

        public Task InvalidateCacheAsync(CacheType cacheType) => Task.CompletedTask;

        public Task InvalidateCacheEntryAsync(string key, CacheType cacheType) => Task.CompletedTask;
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType { Memory, All }
}
