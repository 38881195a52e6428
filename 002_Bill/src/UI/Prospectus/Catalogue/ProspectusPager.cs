/*
 * Shows a paged catalogue as a horizontally swipeable, zoomable pager built from three reusable
 * image views that hold the previous, current and next pages. The `_order` array maps the left,
 * centre and right slots onto those views, and after each completed swipe it is rotated, so views
 * are recycled instead of recreated. Setting `CurrentPageIndex` starts
 * `LoadCurrentProspectusPages`, which asks the prospectus manager for the best local image of each
 * slot's page or queues a download. Finished downloads come back through `PageDownloaded`, and a
 * map from each view to the page it shows finds the view to refresh. Gestures from an overlay on
 * top drive paging, pinch and double-tap zoom, panning inside a zoomed page, and taps that open
 * product details.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Controls.Containers;
using Bill.Controls.Images;
using Bill.Core;
using Bill.Models.InfoProduit;
using Bill.Models.Prospectus.Catalogue;
using Bill.Services;
using Bill.Tools.Framework;
using Bill.UI.InfoProduit;
using FFImageLoading.Cache;
using Xamarin.Forms;
using static Bill.Models.Prospectus.Catalogue.ProspectusManager;


namespace Bill.UI.Prospectus.Catalogue
{
    /// <summary>
    /// A Grid that registers itself as the prospectus's page listener, receives gestures from its
    /// own overlay, and keeps all zoom and translation state for the centre view.
    /// </summary>
    public class ProspectusPager : Grid, IPageListener, IGestureOverlayListener, IDisposable
    {
        /// <summary>
        /// Setting this property makes `OnPropertyChanged` register the pager as the page listener
        /// of the new prospectus.
        /// </summary>
        public static readonly BindableProperty ProspectusProperty =
            BindableProperty.Create(nameof(Prospectus), typeof(ProspectusModel), typeof(ProspectusPager), null, BindingMode.OneWay);

        /// <summary>
        /// Starts at -1, so the first page index that is set is always a change and triggers a
        /// load. TwoWay binding lets page changes made by swipes flow back to the binding source.
        /// </summary>
        public static readonly BindableProperty CurrentPageIndexProperty =
            BindableProperty.Create(nameof(CurrentPageIndex), typeof(int), typeof(ProspectusPager), -1, BindingMode.TwoWay);

        public static readonly BindableProperty OnDisappearingProperty =
            BindableProperty.Create(nameof(OnDisappearing), typeof(bool), typeof(ProspectusPager), false, BindingMode.OneWay);

        /// <summary>
        /// The number of views kept alive. The slot logic through `_order` assumes exactly three:
        /// left, centre and right.
        /// </summary>
        private const int RenderedImagesCount = 3;
        private const double MaxZoomFactor = 3;
        private const int ScaleAnimationDuration = 200;
        private const int TranslateAnimationDuration = 200;

        /// <summary>
        /// A white rectangle, invisible until a tap briefly flashes it over the bounds of the
        /// tapped product.
        /// </summary>
        private View _productOverlay;
        /// <summary>
        /// The pager's own size from the last layout pass. The width is also the distance between
        /// neighbouring slots when paging.
        /// </summary>
        private double _width, _height;
        /// <summary>
        /// The aspect-fit size of a page at zoom 1, computed in `LayoutChildren` and applied to
        /// every `WebImage`.
        /// </summary>
        private double _imageWidth, _imageHeight;

        /// <summary>
        /// These three properties read and write the live transform of whichever view currently
        /// fills the centre slot, so they follow `_order` after every rotation.
        /// </summary>
        private double _imageTranslationX { get { return _pagesViews[_order[1]].TranslationX; } set { _pagesViews[_order[1]].TranslationX = value; } }
        private double _imageTranslationY { get { return _pagesViews[_order[1]].TranslationY; } set { _pagesViews[_order[1]].TranslationY = value; } }

        private double _imageScale { get { return _pagesViews[_order[1]].Scale; } set { _pagesViews[_order[1]].Scale = value; } }

        /// <summary>
        /// Fetched lazily from the view model in `LoadProspectusPage`.
        /// </summary>
        private ProspectusManager _prospectusManager;

        /// <summary>
        /// Maps each view to the page it is currently showing, or null. `PageDownloaded` searches
        /// this by page to find which view should get a freshly downloaded image.
        /// </summary>
        private readonly ConcurrentDictionary<View, ProspectusPage> _imageControlPageAssociations = new ConcurrentDictionary<View, ProspectusPage>();

        /// <summary>
        /// Gesture scratch state. During a zoomed pan these hold the translation at the start of
        /// the gesture. During a pinch or double tap they hold the offset from the pager's centre
        /// to the gesture point.
        /// </summary>
        private double _startTX, _startTY;
        /// <summary>
        /// The centre view's translation when a pinch or double tap began, scaled along with the
        /// zoom so content under the finger stays put.
        /// </summary>
        private double _dX, _dY;

        /// <summary>
        /// Blocks a second product navigation while one is pending after a tap.
        /// </summary>
        private bool _showingDetails;

        public ProspectusModel Prospectus
        {
            get { return (ProspectusModel)GetValue(ProspectusProperty); }
            set { SetValue(ProspectusProperty, value); }
        }

        public int CurrentPageIndex
        {
            get { return (int)GetValue(CurrentPageIndexProperty); }
            set { SetValue(CurrentPageIndexProperty, value); }
        }

        public bool OnDisappearing
        {
            get { return (bool)GetValue(OnDisappearingProperty); }
            set { SetValue(OnDisappearingProperty, value); }
        }

        /// <summary>
        /// Filled once by the constructor and cleared by `Dispose`.
        /// </summary>
        private View[] _pagesViews = new View[RenderedImagesCount];
        /// <summary>
        /// Holds view indexes for the left, centre and right slots, in that order. Example: after
        /// one "next", `{0,1,2}` becomes `{1,2,0}`, so view 0 becomes the right slot and is
        /// reloaded with the following page.
        /// </summary>
        private int[] _order = { 0, 1, 2 };
        /// <summary>
        /// The committed zoom factor, between 1 and `MaxZoomFactor`. While a pinch is running, the
        /// live scale can differ from it until the pinch completes.
        /// </summary>
        private double _zoom = 1;

        public ProspectusPager()
        {
            // Builds the three recycled page views. Each starts with the loading placeholder and
            // no image cache, and gets a null entry in the association map so its key exists
            // before any page is assigned.
            for (int i = 0; i < RenderedImagesCount; i++)
            {
                var imageContainer = new ShadowContainer
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(15),
                    Content = new WebImage
                    {
                        FadeAnimationEnabled = false,
                        StyleId = string.Format("Image {0}", i),
                        CacheType = CacheType.None,
                        Source = "placeholder_chargement_catalogue",
                        LoadingPlaceholder = null

                    }
                };

                _imageControlPageAssociations.TryAdd(imageContainer, null);

                _pagesViews[i] = imageContainer;
                SetRow(imageContainer, 0);
                Children.Add(imageContainer);
            }
            // Keeps the off-screen neighbours and zoomed content from drawing outside the pager.
            IsClippedToBounds = true;

            _productOverlay = new ContentView();
            _productOverlay.BackgroundColor = Color.White;
            _productOverlay.WidthRequest = 1;
            _productOverlay.HeightRequest = 1;
            _productOverlay.HorizontalOptions = LayoutOptions.Start;
            _productOverlay.VerticalOptions = LayoutOptions.Start;
            SetRow(_productOverlay, 0);
            Children.Add(_productOverlay);
            _productOverlay.Opacity = 0;

            // Added last so it sits above the images and the product highlight and receives every
            // touch.
            var gestureOverlay = new GestureOverlay(this);
            SetRow(gestureOverlay, 0);
            Children.Add(gestureOverlay);
        }

        /// <summary>
        /// Page-listener callback run when a page image has been downloaded. It updates the page
        /// model and, on the UI thread, refreshes whichever view is currently mapped to that page.
        /// </summary>
        public void PageDownloaded(int pageIndex, string image, bool hd)
        {
            if (Prospectus == null)
            {
                return;
            }

            // Indexes outside the current prospectus are ignored.
            if (pageIndex < Prospectus.Pages.Length)
            {
                // A non-HD image also becomes the page's thumbnail.
                if (!hd)
                {
                    Prospectus.Pages[pageIndex].Thumbnail = image;
                }

                var prospectusPage = Prospectus.Pages[pageIndex];

                // Once a page has an HD image, a later lower-quality download must not replace it.
                if (prospectusPage.CurrentImageQuality == ImageQuality.HD)
                {
                    return;
                }

                prospectusPage.Image = image;

                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        // A page may not be mapped to any view once the user has swiped away, and
                        // then nothing is redrawn. The `ToList` takes a snapshot because loader
                        // tasks can write to the map concurrently.
                        var associations = _imageControlPageAssociations.Where(association => association.Value == prospectusPage).ToList();

                        if (associations.Any())
                        {
                            var imageContainer = associations.First().Key;
                            // Fading is enabled only here, so a downloaded image fades in over the
                            // placeholder while cached images appear at once.
                            SetImageSource(imageContainer, image, true);
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors are logged and reported with the page number, prospectus key and
                        // image source instead of being thrown on the UI thread.
                        Logger.WriteLog($"An error occured on ProspectusPager: {e}");

                        var additionalInformations = new Dictionary<string, string>
                        {
                            {
                                "Current Page", prospectusPage.Number.ToString()
                            },
                            {
                                "Prospectus Id", Prospectus.UniqueKey
                            },
                            {
                                "Image Source", image
                            }
                        };

                        TrackErrorService.SendError(nameof(ProspectusPager), e, additionalInformations);
                    }
                });
            }
        }

        /// <summary>
        /// Computes the aspect-fit page size whenever the width changes. Example: a 400×600 pager
        /// with ratio 0.75 gives 400/600 ≈ 0.67, which is not above the ratio, so the page is 400
        /// wide and about 533 high. A 900×600 pager gives 1.5, so the page is 600 high and 450
        /// wide.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            if (Prospectus == null)
            {
                return;
            }

            // The height is always stored, but the image size is only recomputed when the width
            // changes, so a height-only change keeps the old image size.
            _height = height;

            if (width != _width)
            {
                _width = width;
                double pageRatio = Prospectus.PageRatio;
                if ((_width / _height) > pageRatio)
                {
                    _imageHeight = _height;
                    _imageWidth = _height * pageRatio;
                }
                else
                {
                    _imageWidth = _width;
                    _imageHeight = _width / pageRatio;
                }
                // Re-spaces the three slots one new width apart, with the centre view at 0.
                TranslateImagesTo(0);
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(Prospectus))
            {
                // Registering here routes later downloads for the new prospectus back to
                // `PageDownloaded`.
                Prospectus.SetPageListener(this);
            }

            if (propertyName == nameof(CurrentPageIndex))
            {
                // Loading runs off the UI thread. Every UI change inside it is marshalled back
                // through `ThreadHelper`.
                Task.Run(() => { LoadCurrentProspectusPages(); }).ConfigureAwait(false);
            }

            if (propertyName == nameof(IsVisible))
            {
                // Reshowing the pager resets it to an unzoomed page.
                _zoom = 1;
                ScaleImageToZoom(false);
                TranslateImageIfNeeded();
            }
        }

        /// <summary>
        /// Fills the three slots around `CurrentPageIndex`. The centre view gets the current page,
        /// and the left and right views get its neighbours.
        /// </summary>
        private void LoadCurrentProspectusPages()
        {
            ThreadHelper.InvokeOnUIThread(() =>
            {
                // Makes all views visible again first, because the end-of-list branches below may
                // have hidden a neighbour for an earlier page.
                _pagesViews.ToList().ForEach(image =>
                {
                    image.Opacity = 1;
                });
            });

            // Only the current page is loaded with `isCurrentPage` set, which asks for HD and
            // keeps the view's existing image instead of resetting it to the placeholder.
            Task.Run(() => LoadProspectusPage(_order[1], CurrentPageIndex, true));
            if (CurrentPageIndex > 0)
            {
                Task.Run(() => LoadProspectusPage(_order[0], CurrentPageIndex - 1, false));
            }
            else
            {
                // On the first page there is no previous page, so the left view is hidden instead
                // of showing a stale image.
                var previousView = _pagesViews[_order[0]];
                ThreadHelper.InvokeOnUIThread(() => { previousView.Opacity = 0; });
         
            }

            if (CurrentPageIndex < Prospectus.Pages.Length - 1)
            {
                Task.Run(() => LoadProspectusPage(_order[2], CurrentPageIndex + 1, false));
            }
            else
            {
                // Likewise on the last page, the right view is hidden.
                var nextView = _pagesViews[_order[2]];
                ThreadHelper.InvokeOnUIThread(() => { nextView.Opacity = 0; });
            }
        }

        /// <summary>
        /// Shows the best image already available for a page in the given view, or queues a
        /// download whose result later arrives through `PageDownloaded`.
        /// </summary>
        private async Task LoadProspectusPage(int imageIndex, int pageIndex, bool isCurrentPage)
        {
            if (_prospectusManager == null)
            {
                // The manager is taken from the binding context, so the pager must be bound to a
                // `ProspectusReaderViewModel` before a page index is set.
                _prospectusManager = ((ProspectusReaderViewModel)BindingContext).ProspectusManager;
                if (_prospectusManager == null)
                {
                    return;
                }
            }

            if (_prospectusManager == null)
            {
                return;
            }

            if (Prospectus.Pages[pageIndex] != null)
            {
                var imageContainer = _pagesViews[imageIndex];

                if (!isCurrentPage)
                {
                    // Neighbour views are recycled views still showing some other page, so they
                    // are reset to the placeholder until their own image is ready.
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        ((WebImage)((ShadowContainer)imageContainer).Content).Source = "placeholder_chargement_catalogue";
                    });
                }

                var prospectusPage = Prospectus.Pages[pageIndex];
                // Recorded before any download is queued, so `PageDownloaded` can find this view
                // when the image arrives.
                _imageControlPageAssociations[imageContainer] = prospectusPage;
                // Pages that already hold an HD image skip the lookup and are shown directly.
                if (string.IsNullOrEmpty(prospectusPage.Image) ||
                    prospectusPage.CurrentImageQuality != ImageQuality.HD)
                {
                    // The manager uses 1-based page numbers, while `Prospectus.Pages` is 0-based.
                    var pageNumber = pageIndex + 1;
                    var bestProspectusPageQuality = await _prospectusManager.GetBestProspectusPageQuality(Prospectus, pageNumber);
                    // Nothing is stored locally. The current page queues LD and HD, so a quick
                    // preview comes first. Neighbours queue only LD.
                    if (bestProspectusPageQuality == null)
                    {
                        if (isCurrentPage)
                        {
                            await _prospectusManager.EnqueueDownloadAsync(Prospectus, pageNumber,
                            ImageQuality.LD,
                            ImageQuality.HD);
                        }
                        else
                        {
                            await _prospectusManager.EnqueueDownloadAsync(Prospectus, pageNumber,
                            ImageQuality.LD);
                        }

                        return;
                    }

                    prospectusPage.Image = bestProspectusPageQuality.ImagePath;

                    // The current page shows its stored LD image at once and queues HD, which will
                    // replace it through `PageDownloaded`.
                    if (isCurrentPage && bestProspectusPageQuality.ImageQuality == ImageQuality.LD)
                    {
                        SetImageSource(imageContainer, prospectusPage.Image, false);
                        await _prospectusManager.EnqueueDownloadAsync(Prospectus, pageNumber,
                            ImageQuality.HD);
                        return;
                    }
                }

                SetImageSource(imageContainer, prospectusPage.Image, false);
            }
        }

        /// <summary>
        /// Sizes the image to the aspect-fit page size so it downsamples to that size instead of
        /// full resolution, then sets the source on the UI thread.
        /// </summary>
        private void SetImageSource(View imageContainer, string image, bool fadeAnimation)
        {
            ThreadHelper.InvokeOnUIThread(() =>
            {
                var webImage = (WebImage)((ShadowContainer)imageContainer).Content;
                webImage.WidthRequest = _imageWidth;
                webImage.HeightRequest = _imageHeight;
                webImage.DownsampleToViewSize = true;
                webImage.FadeAnimationEnabled = fadeAnimation;
                webImage.Source = image;
            });
        }

        /// <summary>
        /// Animates the centre view's scale to `_zoom` over 200 ms.
        /// </summary>
        private void ScaleImageToZoom(bool isAnimated = true)
        {
            if (Prospectus == null)
            {
                return;
            }

            if (isAnimated)
            {
                _pagesViews[_order[1]].ScaleTo(_zoom, ScaleAnimationDuration, Easing.CubicOut);
                return;
            }

            _pagesViews[_order[1]].ScaleTo(_zoom, ScaleAnimationDuration, Easing.CubicOut);
        }

        /// <summary>
        /// Keeps a zoomed page covering the viewport by clamping its translation to half the
        /// overflow on each axis. Example: zoom 3 with a 400-wide page in a 400-wide pager gives tX
        /// = (1200 − 400) / 2 = 400, so X is limited to [−400, 400]. At zoom 1, both limits are 0.
        /// </summary>
        private void TranslateImageIfNeeded()
        {
            if (Prospectus == null)
            {
                return;
            }

            var tX = Math.Max(0, (_zoom * _imageWidth - _width) / 2);
            var tY = Math.Max(0, (_zoom * _imageHeight - _height) / 2);

            var x = Math.Min(tX, Math.Max(-tX, _imageTranslationX));
            var y = Math.Min(tY, Math.Max(-tY, _imageTranslationY));
            // It only animates when clamping actually moved the page.
            if (x != _imageTranslationX || y != _imageTranslationY)
            {
                TranslateImageTo(x, y);
            }
        }

        /// <summary>
        /// Animates only the centre view. The neighbours keep their positions.
        /// </summary>
        private void TranslateImageTo(double x, double y)
        {
            if (Prospectus == null)
            {
                return;
            }

            _pagesViews[_order[1]].TranslateTo(x, y, TranslateAnimationDuration, Easing.CubicOut);
        }

        /// <summary>
        /// Places the left, centre and right views at translation − width, translation and
        /// translation + width. It is used both to follow a pan finger and to slide a whole page.
        /// The callback runs on the main thread when the slide has finished, or at once when it is
        /// not animated.
        /// </summary>
        private void TranslateImagesTo(double imageTranslationX, bool animated = false, Action actionOnFinished = null)
        {
            if (Prospectus == null)
            {
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // Leaves the views alone once `Dispose` has run or the views are not all present.
                if (_pagesViews[_order[0]] == null ||
                    _pagesViews[_order[1]] == null ||
                    _pagesViews[_order[2]] == null)
                {
                    return;
                }

                var viewLeft = _pagesViews[_order[0]];
                var viewCenter = _pagesViews[_order[1]];
                var viewRight = _pagesViews[_order[2]];

                var leftImageOffsetX = imageTranslationX - _width;
                var rightImageOffsetX = imageTranslationX + _width;

                if (animated)
                {
                    var easing = Easing.CubicOut;
                    Task.WhenAll(
                        viewLeft.TranslateTo(leftImageOffsetX, 0, TranslateAnimationDuration, easing),
                        viewCenter.TranslateTo(imageTranslationX, 0, TranslateAnimationDuration, easing),
                        viewRight.TranslateTo(rightImageOffsetX, 0, TranslateAnimationDuration, easing)
                    ).ContinueWith(task =>
                    {
                        // `TranslateTo` continuations do not promise the main thread, and the
                        // callback changes `_order` and a bindable property.
                        Device.BeginInvokeOnMainThread(() => actionOnFinished?.Invoke());
                    });
                }
                else
                {
                    viewLeft.TranslationX = leftImageOffsetX;
                    viewCenter.TranslationX = imageTranslationX;
                    viewRight.TranslationX = rightImageOffsetX;
                    actionOnFinished?.Invoke();
                }
            });
        }

        /// <summary>
        /// Slides every view one width to the left. Only after the animation ends is `_order`
        /// rotated, so the old right view becomes the centre, and the index is increased, which
        /// reloads the slots.
        /// </summary>
        private void DisplayNextPage()
        {
            if (Prospectus == null)
            {
                return;
            }

            TranslateImagesTo(-_width, true, () =>
            {
                var tmp = _order[0];
                _order[0] = _order[1];
                _order[1] = _order[2];
                _order[2] = tmp;

                CurrentPageIndex++;
            });
        }

        /// <summary>
        /// The mirror image of `DisplayNextPage`: it slides right, rotates the other way, and
        /// decreases the index.
        /// </summary>
        private void DisplayPreviousPage()
        {
            if (Prospectus == null)
            {
                return;
            }

            TranslateImagesTo(_width, true, () =>
            {
                var tmp = _order[2];
                _order[2] = _order[1];
                _order[1] = _order[0];
                _order[0] = tmp;

                CurrentPageIndex--;
            });
        }

        #region IGestureOverlayListener

        /// <summary>
        /// Maps the tap from pager coordinates to a 0–1 point on the displayed page, taking zoom
        /// and pan into account. Example: a 400×600 pager with a 400×533 page at zoom 1 has its
        /// page origin at (0, 33.3), so a tap at (200, 300) becomes (0.5, 0.5).
        /// </summary>
        public void OnTapEvent(GestureOverlayTapEvent e)
        {
            if (Prospectus == null || Prospectus.Pages == null)
            {
                return;
            }

            var displayImageWidth = _imageWidth * _zoom;
            var displayImageHeight = _imageHeight * _zoom;

            var imageDisplayOriginX = (_width - displayImageWidth) / 2 + _imageTranslationX;
            var imageDisplayOriginY = (_height - displayImageHeight) / 2 + _imageTranslationY;

            var relativePoint = new Point(
                (e.X - imageDisplayOriginX) / displayImageWidth,
                (e.Y - imageDisplayOriginY) / displayImageHeight);

            // A product is looked up only when the index is within the page array. An index of -1
            // still passes this check.
            var product = Prospectus.Pages.Count() > CurrentPageIndex ? Prospectus.Pages[CurrentPageIndex].ProduitAt(relativePoint) : null;
            if (product == null)
            {
                Logger.WriteLog("No product at point: " + relativePoint.ToString());
                return;
            }

            // Checked after the lookup, so taps during a pending navigation still log but do
            // nothing else.
            if (_showingDetails)
            {
                return;
            }
            _showingDetails = true;

            Logger.WriteLog("Product with ID=" + product.Id.ToString() + " found at point: " + relativePoint.ToString());

            // Uses the same origin and display size as the hit test, so the highlight lands on the
            // product's area as currently zoomed.
            _productOverlay.TranslationX = (product.Rect.Left * displayImageWidth) + imageDisplayOriginX;
            _productOverlay.TranslationY = (product.Rect.Top * displayImageHeight) + imageDisplayOriginY;
            _productOverlay.WidthRequest = product.Rect.Width * displayImageWidth;
            _productOverlay.HeightRequest = product.Rect.Height * displayImageHeight;
            _productOverlay.FadeTo(.8, 50);

            // The 200 ms pause lets the highlight show before navigation. The flag is cleared in
            // `finally`, so a failed push does not block later taps.
            Task.Delay(TimeSpan.FromMilliseconds(200)).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        _productOverlay.FadeTo(0, 1000);
                        var infoProduitViewModel = new InfoProduitViewModel()
                        {

                            HasBackButton = true,
                            HasScanButton = false
                        };

                        infoProduitViewModel.AddParameter("ecranorigine", InfoProduitTagOrigin.Prospectus.ToString());
                        infoProduitViewModel.AddParameter("promotionproduitid", product.Id.ToString());

                        DependencyService.Get<NavigationService>().PushViewFromTabControl(infoProduitViewModel);
                    }
                    finally
                    {
                        _showingDetails = false;
                    }
                });
            });
        }

        /// <summary>
        /// Toggles between zoom 1 and `MaxZoomFactor`. Zooming in keeps the tapped point under the
        /// finger. Zooming out, at any zoom above 1.5, goes back to 1 and re-centres the page.
        /// </summary>
        public void OnDoubleTapEvent(GestureOverlayTapEvent e)
        {
            if (Prospectus == null)
            {
                return;
            }

            double translationScale;
            if (_zoom <= 1.5)
            {
                _dX = _imageTranslationX;
                _dY = _imageTranslationY;
                _startTX = _width / 2 - e.X;
                _startTY = _height / 2 - e.Y;
                // Example: a 400-wide pager at zoom 1 with no pan and a tap at X 100 gives
                // `_startTX` = 100 and scale 3, so X = 2 × 100 = 200. The point 100 left of centre
                // would scale to 300 left of centre, and the translation moves it back under the
                // finger.
                translationScale = MaxZoomFactor / _zoom;
                _zoom = MaxZoomFactor;
            }
            else
            {
                _dX = _dY = _startTX = _startTY = 0;
                translationScale = _zoom = 1;
            }

            ScaleImageToZoom();
            TranslateImageTo(
                (translationScale - 1) * _startTX + _dX * translationScale,
                (translationScale - 1) * _startTY + _dY * translationScale);
        }

        /// <summary>
        /// At zoom 1 a pan moves all three pages and may change page. When zoomed, it moves only
        /// the centre page within its bounds.
        /// </summary>
        public void OnPanEvent(GestureOverlayPanEvent e)
        {
            if (Prospectus == null)
            {
                return;
            }

            if (_zoom == 1)
            {
                switch (e.Status)
                {
                    case GestureStatus.Started:
                        break;
                    case GestureStatus.Running:
                        if (Prospectus.Pages == null)
                        {
                            return;
                        }

                        // Dragging past the first or last page moves the views at 1/2.5 of the
                        // finger distance, giving a resisting stretch that snaps back on release.
                        if ((e.TotalX < 0 && CurrentPageIndex == Prospectus.Pages.Length - 1) || (e.TotalX > 0 && CurrentPageIndex == 0))
                        {
                            TranslateImagesTo(e.TotalX / 2.5);
                        }
                        else
                        {
                            TranslateImagesTo(e.TotalX);
                        }
                        break;
                    case GestureStatus.Completed:
                    case GestureStatus.Canceled:
                        if (_pagesViews == null || _pagesViews[_order[1]] == null || Prospectus.Pages == null)
                        {
                            return;
                        }

                        // A page change needs a neighbour to exist and either a drag past half the
                        // width or a swipe flag. Otherwise all views slide back to the centre.
                        if (CurrentPageIndex > 0 &&
                            (_pagesViews[_order[1]].TranslationX > _width / 2 || e.IsRightSwipe))
                        {
                            DisplayPreviousPage();
                        }
                        else if (CurrentPageIndex < Prospectus.Pages.Length - 1 &&
                            (_pagesViews[_order[1]].TranslationX < -_width / 2 || e.IsLeftSwipe))
                        {
                            DisplayNextPage();
                        }
                        else
                        {
                            TranslateImagesTo(0, true);
                        }
                        break;
                }
            }
            else
            {
                switch (e.Status)
                {
                    case GestureStatus.Started:
                        // Movement is added to the translation captured at the start, not to the
                        // previous frame.
                        _startTX = _imageTranslationX;
                        _startTY = _imageTranslationY;
                        break;
                    case GestureStatus.Running:
                        _imageTranslationX = _startTX + e.TotalX;
                        _imageTranslationY = _startTY + e.TotalY;
                        break;
                    case GestureStatus.Completed:
                    case GestureStatus.Canceled:
                        // Lets the page be dragged beyond its edges during the pan, then springs
                        // it back on release.
                        TranslateImageIfNeeded();
                        break;
                }
            }
        }

        /// <summary>
        /// Scales the centre view live around the pinch point, then settles the zoom on release:
        /// below 1 it resets, above `MaxZoomFactor` it caps at that value, and anything between is
        /// kept as the new zoom.
        /// </summary>
        public void OnPinchEvent(GestureOverlayPinchEvent e)
        {
            if (Prospectus == null)
            {
                return;
            }

            switch (e.Status)
            {
                case GestureStatus.Started:
                    // Re-centres the pages first if a zoom-1 paging drag left them offset.
                    if (_zoom == 1 && _imageTranslationX != 0)
                    {
                        TranslateImagesTo(0);
                    }

                    _dX = _imageTranslationX;
                    _dY = _imageTranslationY;
                    _startTX = _width / 2 - e.X;
                    _startTY = _height / 2 - e.Y;
                    break;
                case GestureStatus.Canceled:
                    ScaleImageToZoom();
                    break;
                case GestureStatus.Running:
                    // `e.Scale` is relative to the zoom at pinch start, so the live scale is
                    // `_zoom` times it, using the same keep-under-finger formula as the double
                    // tap.
                    _imageScale = _zoom * e.Scale;
                    _imageTranslationX = (e.Scale - 1) * _startTX + _dX * e.Scale;
                    _imageTranslationY = (e.Scale - 1) * _startTY + _dY * e.Scale;
                    break;
                case GestureStatus.Completed:
                    if (_imageScale < 1)
                    {
                        _zoom = 1;
                        ScaleImageToZoom();
                        TranslateImageTo(0, 0);
                    }
                    else if (_imageScale > MaxZoomFactor)
                    {
                        // Scales the captured offsets by the ratio from the committed zoom to the
                        // cap, which puts the pinch point back under the finger at maximum zoom.
                        var scale = MaxZoomFactor / _zoom;
                        _zoom = MaxZoomFactor;

                        ScaleImageToZoom();
                        TranslateImageTo((scale - 1) * _startTX + _dX * scale, (scale - 1) * _startTY + _dY * scale);
                    }
                    else
                    {
                        _zoom = _imageScale;
                        TranslateImageIfNeeded();
                    }
                    break;
            }
        }

        public void OnTouchDown(GestureOverlayTapEvent e)
        {

        }

        public void OnTouchRelease()
        {

        }

        #endregion

        /// <summary>
        /// Drops the references to the views, manager and overlay. Later layout or gesture calls
        /// that go through `TranslateImagesTo` then return early because of its null checks.
        /// </summary>
        public void Dispose()
        {
            _pagesViews = null;
            _prospectusManager = null;
            _productOverlay = null;
        }
    }
}
