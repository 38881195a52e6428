namespace Bill.Services.Abstract
{
    /// <summary>
    /// Interface to allow native cache processing on downloaded image
    /// </summary>
    public interface IImageNativeCacheManager
    {
        /// <summary>
        /// Preloads the image at the URL into the native cache.
        /// </summary>
        void LoadImage(string url);

        void ClearCache();
    }
}
