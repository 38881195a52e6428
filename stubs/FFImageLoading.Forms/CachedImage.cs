// Stand-in for FFImageLoading.Forms' CachedImage: a Forms Image whose loading state and Success event follow its Source; pixels are not fetched (the phone's part).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Args;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using SkiaSharp;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        /// <summary>
        /// Downsampling, fade, placeholders and RetryCount are only stored in this stub and never
        /// read, whereas FFImageLoading uses them to resize the decoded image, fade it in, show a
        /// placeholder while loading or after a failure, and retry a failed download.
        /// </summary>
        public static readonly BindableProperty DownsampleWidthProperty = BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleHeightProperty = BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty FadeAnimationEnabledProperty = BindableProperty.Create(nameof(FadeAnimationEnabled), typeof(bool?), typeof(CachedImage), null);
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 3);
        public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(CacheType?), typeof(CachedImage), null);

        public double DownsampleWidth { get => (double)GetValue(DownsampleWidthProperty); set => SetValue(DownsampleWidthProperty, value); }
        public double DownsampleHeight { get => (double)GetValue(DownsampleHeightProperty); set => SetValue(DownsampleHeightProperty, value); }
        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
        public bool? FadeAnimationEnabled { get => (bool?)GetValue(FadeAnimationEnabledProperty); set => SetValue(FadeAnimationEnabledProperty, value); }
        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
        public int RetryCount { get => (int)GetValue(RetryCountProperty); set => SetValue(RetryCountProperty, value); }
        public CacheType? CacheType { get => (CacheType?)GetValue(CacheTypeProperty); set => SetValue(CacheTypeProperty, value); }

        public event EventHandler<SuccessEventArgs> Success;

        int _loadVersion;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName)
                Load(Source);
        }

        /// <summary>IsLoading is true from a new Source until its information is read; a newer Source wins over one still loading.</summary>
        async void Load(ImageSource source)
        {
            var version = Interlocked.Increment(ref _loadVersion);
            var controller = (IImageController)this;
            if (source == null)
            {
                controller.SetIsLoading(false);
                return;
            }
            controller.SetIsLoading(true);
            ImageInformation information;
            try
            {
                information = await ReadInformationAsync(source);
            }
            catch (Exception)
            {
                information = null;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                if (version != _loadVersion)
                    return;
                controller.SetIsLoading(false);
                // When the source cannot be read or decoded, this stub only clears IsLoading,
                // whereas the library's CachedImage also raises an Error event, which this stub
                // does not declare.
                if (information != null)
                    Success?.Invoke(this, new SuccessEventArgs(information));
            });
        }

        /// <summary>
        /// Stream and existing file sources are measured for real; a web address or a bundled name
        /// (not shipped here) gives an unknown size of 0 × 0. Known keys come from the memory cache
        /// unless CacheType is None.
        /// </summary>
        async Task<ImageInformation> ReadInformationAsync(ImageSource source)
        {
            if (source is IStreamImageSource streamSource)
            {
                var stream = await streamSource.GetStreamAsync(CancellationToken.None);
                if (stream == null)
                    return null;
                var start = stream.CanSeek ? stream.Position : 0;
                var bytes = new MemoryStream();
                await stream.CopyToAsync(bytes);
                // The same stream may be handed out again, so it is rewound and left open.
                if (stream.CanSeek)
                    stream.Position = start;
                return Measure(bytes.ToArray());
            }
            var key = (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri?.ToString();
            if (key == null)
                return null;
            var cache = ImageService.Instance.MemoryCache;
            if (CacheType != Cache.CacheType.None && cache.TryGetValue(key, out var cached))
                return cached;
            var information = source is FileImageSource && File.Exists(key) ? Measure(File.ReadAllBytes(key)) : new ImageInformation();
            if (information != null && CacheType != Cache.CacheType.None)
                cache[key] = information;
            return information;
        }

        static ImageInformation Measure(byte[] bytes)
        {
            using (var data = SKData.CreateCopy(bytes))
            using (var codec = SKCodec.Create(data))
            {
                if (codec == null)
                    return null;
                return new ImageInformation { OriginalWidth = codec.Info.Width, OriginalHeight = codec.Info.Height };
            }
        }
    }
}
