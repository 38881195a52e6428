using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Bill.Services.Abstract;
using Xamarin.Essentials;

namespace Bill.Droid
{
    /// <summary>Images kept in the app's cache folder, fetched ahead of their display.</summary>
    public class ImageNativeCacheManager : IImageNativeCacheManager
    {
        static readonly HttpClient Client = new HttpClient();

        static string Folder => Path.Combine(FileSystem.CacheDirectory, "images");

        public async void LoadImage(string url)
        {
            string file = Path.Combine(Folder, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))));
            if (File.Exists(file))
                return;
            try
            {
                byte[] image = await Client.GetByteArrayAsync(url);
                Directory.CreateDirectory(Folder);
                await File.WriteAllBytesAsync(file, image);
            }
            catch (HttpRequestException)
            {
                // Not cached: the image is fetched when it shows.
            }
        }

        public void ClearCache()
        {
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }
}
