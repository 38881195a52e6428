// Stand-in for Plugin.Media's camera (CrossMedia, StoreCameraMediaOptions, MediaFile): the phone's camera takes a plain grey JPEG photo of the asked size.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using SkiaSharp;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        /// <summary>The camera's own picture size, landscape.</summary>
        const int SensorWidth = 1600, SensorHeight = 1200;

        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>With PhotoSize.MaxWidthHeight the longer side is brought down to MaxWidthHeight (never enlarged).</summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            double scale = 1;
            if (options?.PhotoSize == PhotoSize.MaxWidthHeight && options.MaxWidthHeight is int max && max > 0)
                scale = Math.Min(1, (double)max / Math.Max(SensorWidth, SensorHeight));
            var info = new SKImageInfo((int)Math.Round(SensorWidth * scale), (int)Math.Round(SensorHeight * scale));
            using (var surface = SKSurface.Create(info))
            {
                surface.Canvas.Clear(new SKColor(0x80, 0x80, 0x80));
                using (var image = surface.Snapshot())
                using (var jpeg = image.Encode(SKEncodedImageFormat.Jpeg, 90))
                    return Task.FromResult(new MediaFile(jpeg.ToArray()));
            }
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        MaxWidthHeight
    }

    public class StoreCameraMediaOptions
    {
        public bool RotateImage { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int? MaxWidthHeight { get; set; }
    }

    public class MediaFile : IDisposable
    {
        byte[] _photo;

        public MediaFile(byte[] photo) => _photo = photo;

        /// <summary>The photo is taken upright, so no rotation is left to apply.</summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() =>
            new MemoryStream(_photo ?? throw new ObjectDisposedException(nameof(MediaFile)), false);

        public void Dispose() => _photo = null;
    }
}
