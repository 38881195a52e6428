/*
 * Shows a zoomable plan in a modal page, with three image layers that cross-fade as the bound
 * PlanViewModel's ZoomLevel changes. ViewModelPropertyChanged is subscribed when the binding
 * context changes and on appearing, and removed on disappearing. A separate ItemsLayout overlay is
 * kept aligned with zoomableContent by copying its translation and recomputing its margin from the
 * scale. The first image's loading state is mirrored into the view model's IsLoading.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Bill.Controls.Containers;
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Magasin.Plan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanView : PageModal
    {
        /// <summary>
        /// Layer currently treated as visible; it is assigned only after a fade finishes, so it is
        /// compared against the target before a new transition starts.
        /// </summary>
        private View _currentImage;

        /// <summary>
        /// Null when BindingContext is not a PlanViewModel; every handler that uses it checks for
        /// that first.
        /// </summary>
        private PlanViewModel _viewModel;

        public PlanView() : base(false, false)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_viewModel != null)
            {
                // Removing before adding keeps the handler attached once, even if
                // OnBindingContextChanged already subscribed it.
                _viewModel.PropertyChanged -= ViewModelPropertyChanged;
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (_viewModel != null)
                _viewModel.PropertyChanged -= ViewModelPropertyChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _viewModel = BindingContext as PlanViewModel;
            if (_viewModel is null)
                return;

            _viewModel.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PlanViewModel.ZoomLevel))
                UpdateImageTransition(_viewModel.ZoomLevel);
        }

        private void UpdateImageTransition(double zoomLevel)
        {
            // Thresholds pick the layer: below 2 is imageStep1, from 2 up to but not including 3
            // is imageStep2, and 3 or more is imageStep3. For example, 2.5 selects imageStep2.
            if (zoomLevel < 2)
            {
                if (_currentImage != imageStep1)
                    TransitionBetweenImagesAsync(_currentImage, imageStep1)
                        .ContinueWith(task => _currentImage = imageStep1);
            }
            else if (zoomLevel < 3)
            {
                if (_currentImage != imageStep2)
                    TransitionBetweenImagesAsync(_currentImage, imageStep2)
                        .ContinueWith(task => _currentImage = imageStep2);
            }
            else
            {
                if (_currentImage != imageStep3)
                    TransitionBetweenImagesAsync(_currentImage, imageStep3)
                        .ContinueWith(task => _currentImage = imageStep3);
            }
        }

        private async Task TransitionBetweenImagesAsync(View imageSource, View imageDestination)
        {
            // Both fades start before the await, so the old layer hides while the new one shows.
            var hideImage = imageSource.FadeTo(0);
            var showImage = imageDestination.FadeTo(1);

            await Task.WhenAll(hideImage, showImage);
        }

        private void ZoomableContentPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Ignores changes while the height is not positive or the width is negative.
            if (zoomableContent.Height <= 0 || zoomableContent.Width < 0)
                return;

            switch (args.PropertyName)
            {
                case nameof(zoomableContent.Height):
                case nameof(zoomableContent.Width):
                    // A size change reuses the current Scale, so the overlay margin matches the
                    // new dimensions.
                    CalculateItemsBounds(zoomableContent.Scale);
                    break;
                case nameof(zoomableContent.TranslationX):
                    ItemsLayout.TranslationX = zoomableContent.TranslationX;
                    break;
                case nameof(zoomableContent.TranslationY):
                    ItemsLayout.TranslationY = zoomableContent.TranslationY;
                    break;
            }
        }

        private void Handle_OnScaleEvent(object sender, ZoomableView.ScaleEventArgs e)
        {
            CalculateItemsBounds(e.Scale);
        }

        private void CalculateItemsBounds(double scale)
        {
            // Offsets by half the size change from scaling. For example, X = 0, Width = 400 and
            // scale = 2 give (400 - 800) / 2 = -200.
            var margingLeft = zoomableContent.X + (zoomableContent.Width - zoomableContent.Width * scale) / 2;
            var marginTop = zoomableContent.Y + (zoomableContent.Height - zoomableContent.Height * scale) / 2;

            ItemsLayout.Margin = new Thickness(margingLeft, marginTop);
        }

        private void FirstImagePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!(BindingContext is ViewModelExtended vm))
                return;

            // Only imageStep1 drives the loading flag; the other layers do not affect it.
            vm.IsLoading = imageStep1.IsLoading;
        }
    }
}
