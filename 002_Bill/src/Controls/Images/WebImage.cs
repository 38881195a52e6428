/*
 * Shows a downloaded image as an FFImageLoading cached image, with loading and error placeholders
 * from files and no retries. Whenever the binding context or ViewCellImageSource changes,
 * LoadImageSource runs the base binding-context handling. Once a cell source has been used, it
 * also reassigns Source from ViewCellImageSource.
 */
using System;

using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Bill.Controls.Images
{
    public class WebImage : CachedImage
    {
        internal static readonly TimeSpan DownloadTimeout = TimeSpan.FromSeconds(60);
        internal const string PlaceHolderErrorImage = "icone_no_image.jpeg";
        internal const string PlaceHolderLoadingImage = "placeholder";
        
        private bool _imageWithRecycling;

        public static readonly BindableProperty ViewCellImageSourceProperty =
            BindableProperty.Create(nameof(ViewCellImageSource), typeof(Xamarin.Forms.ImageSource), typeof(WebImage), null);


        public ImageSource ViewCellImageSource
        {
            get => (Xamarin.Forms.ImageSource)GetValue(ViewCellImageSourceProperty);
            set => SetValue(ViewCellImageSourceProperty, value);
        }

        public bool IsAnimated 
        {
            get {
                // An unset fade setting reads as not animated.
                if (!FadeAnimationEnabled.HasValue) { return false; }
                return FadeAnimationEnabled.Value;
            }
            set => FadeAnimationEnabled = value;
        }

        public bool HasPlaceHolderError
        {
            get => ErrorPlaceholder == null;
            set
            {
                // Only false has an effect, which clears the placeholder; true leaves it as it is.
                if (!value) { ErrorPlaceholder = null; }
            }
        }


        public bool HasPlaceHolderLoading
        {
            get => LoadingPlaceholder == null;
            set
            {
                if (!value) { LoadingPlaceholder = null; }
            }
        }
        

        
        public WebImage()
        {
            RetryCount = 0;
            ErrorPlaceholder = ImageSource.FromFile("icone_no_image.jpeg");
            LoadingPlaceholder = ImageSource.FromFile("placeholder");
        }

        /// <summary>
        /// Base handling is not called here directly, because LoadImageSource calls it in both of
        /// its branches.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            LoadImageSource();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if(propertyName == ViewCellImageSourceProperty.PropertyName)
            {
                LoadImageSource();
            }
        }

        void LoadImageSource()
        {
            // Until a cell source has been seen, the image keeps its normal Source and only the
            // base handling runs.
            if (ViewCellImageSource == null && !_imageWithRecycling)
            {

                base.OnBindingContextChanged();
                return;
            }
            // Clearing first makes the later assignment a real change, even when the new source
            // equals the old one.
            Source = null;
            base.OnBindingContextChanged();
            Source = ViewCellImageSource;
            // From now on a null cell source also takes this path, so Source is set to null.
            _imageWithRecycling = true;
        }



    }



}
