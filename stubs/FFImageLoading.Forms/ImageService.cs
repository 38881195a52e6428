// Stand-in for FFImageLoading's ImageService, Configuration and CacheType: takes the configuration and keeps a memory cache of image information.
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Config;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        internal ConcurrentDictionary<string, ImageInformation> MemoryCache { get; } = new ConcurrentDictionary<string, ImageInformation>();

        /// <summary>
        /// The configuration is ignored in this stub, whereas FFImageLoading applies it, so the
        /// timeouts and HttpClient have no effect here.
        /// </summary>
        public void Initialize(Configuration configuration)
        {
        }

        /// <summary>There is no disk cache here, so only Memory and All clear anything.</summary>
        public Task InvalidateCacheAsync(CacheType cacheType)
        {
            if (cacheType == CacheType.Memory || cacheType == CacheType.All)
                MemoryCache.Clear();
            return Task.CompletedTask;
        }
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        /// <summary>Seconds.</summary>
        public int HttpReadTimeout { get; set; } = 15;
        /// <summary>Seconds.</summary>
        public int HttpHeadersTimeout { get; set; } = 5;
        public HttpClient HttpClient { get; set; }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}

namespace FFImageLoading.Work
{
    public class ImageInformation
    {
        public int OriginalWidth { get; internal set; }
        public int OriginalHeight { get; internal set; }
    }
}

namespace FFImageLoading.Args
{
    public class SuccessEventArgs : System.EventArgs
    {
        public SuccessEventArgs(ImageInformation imageInformation) => ImageInformation = imageInformation;

        public ImageInformation ImageInformation { get; }
    }
}
