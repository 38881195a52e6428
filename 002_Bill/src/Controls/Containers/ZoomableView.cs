using System;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    /// <summary>
    /// Wraps ChildContent in a Grid with a gesture overlay on top. Pinching sets ZoomLevel within
    /// [0.7, 6]. Panning moves the content no further than half its scaled visible size from the
    /// centre.
    /// </summary>
    public class ZoomableView : ContentView, IGestureOverlayListener
    {
        #region Constants

        const double MinimumZoom = 0.7;
        const double MaximumZoom = 6;

        #endregion

        #region Bindable Properties

        public static readonly BindableProperty ZoomLevelProperty = BindableProperty.Create(
            nameof(ZoomLevel),
            typeof(double),
            typeof(ZoomableView), 1.0d,
            BindingMode.TwoWay,
            propertyChanged: ZoomChanged);
        
        public static readonly BindableProperty ChildContentProperty = BindableProperty.Create(
            nameof(ChildContent),
            typeof(View),
            typeof(ZoomableView),
            propertyChanged: ContentChanged);

        #endregion

        #region Properties

        private double _startTX;
        private double _startTY;
        private double _dX;
        private double _dY;

        private double _contentTranslationX
        {
            get => ChildContent.TranslationX;
            set => ChildContent.TranslationX = value;
        }
    
        private double _contentTranslationY
        {
            get => ChildContent.TranslationY;
            set => ChildContent.TranslationY = value;
        }


    
        /// <summary>
        /// Handlers run before ChildContent.Scale changes, so they see the old scale on the view
        /// and the new one in the args.
        /// </summary>
        private double _contentScale
        {
            get => ChildContent.Scale;
            set
            {
                OnScaleEvent?.Invoke(this, new ScaleEventArgs()
                {
                    Scale = value
                });

                ChildContent.Scale = value;
            }
        }
        
        public double ZoomLevel
        {
            get => (double) GetValue(ZoomLevelProperty);
            set => SetValue(ZoomLevelProperty, value);
        }
        
        public View ChildContent
        {
            get => (View) GetValue(ChildContentProperty);
            set => SetValue(ChildContentProperty, value);
        }
      
        
        #endregion

        #region Events

        public event EventHandler<ScaleEventArgs> OnScaleEvent;

        #endregion

        /// <summary>
        /// Returns [width, height] of the widest and tallest visible children. Both stay 0 when
        /// ChildContent is not a Grid or nothing is visible. Panning then pins the translation at
        /// 0.
        /// </summary>
        private double[] GetContentBounds()
        {
            var bounds = new double[2];
            // at the moment, we just have a Grid as a unique child for this composite view
            if (ChildContent is Grid content)
            {
                // Get Visible Views -> calculate max width and height of all visible content
                var visibleViews = content.Children.Where(view => view.IsVisible && view.Opacity > 0).ToList();

                if (visibleViews.Any())
                {
                    bounds[0] = visibleViews.Max(view => view.Width);
                    bounds[1] = visibleViews.Max(view => view.Height);
                }
            }

            return bounds;
        }
        
        /// <summary>
        /// A value outside the range is replaced by the nearest limit. That assignment re-enters
        /// this callback with an in-range value, which then applies the scale. The return keeps the
        /// out-of-range value from ever reaching the content. Example: setting 8 stores 6 and
        /// scales to 6.
        /// </summary>
        private static void ZoomChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var zoomable = ((ZoomableView) bindable);

            if (zoomable.ZoomLevel < MinimumZoom)
            {
                zoomable.ZoomLevel = MinimumZoom;
                return;
            } else if (zoomable.ZoomLevel > MaximumZoom)
            {
                zoomable.ZoomLevel = MaximumZoom;
                return;
            }
            

            if (zoomable.ChildContent != null)
                zoomable._contentScale = zoomable.ZoomLevel;
        }
        
        /// <summary>
        /// Each change builds a new Grid. The overlay is added after the content, so it sits above
        /// it and receives the touches.
        /// </summary>
        private static void ContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var zoomable = (ZoomableView) bindable;

            var contentGrid = new Grid();
            contentGrid.Children.Add(zoomable.ChildContent);
            contentGrid.Children.Add(new GestureOverlay(zoomable));             // child overlay gesture

            ((ContentView) bindable).Content = contentGrid;

            if (zoomable.ChildContent != null)
                zoomable._contentScale = zoomable.ZoomLevel;
        }

        /// <summary>
        /// Zoom level at the start of the pinch. e.Scale is applied relative to it.
        /// </summary>
        private double _currentZoom = MinimumZoom;
        public void OnPinchEvent(GestureOverlayPinchEvent e)
        {
            
            switch (e.Status)
            {
                // Captures the zoom, the translation and the offset from the content centre to the
                // pinch point. Running uses these as fixed bases for the whole gesture.
                case GestureStatus.Started:
                    _currentZoom = ZoomLevel;

                    _dX = this._contentTranslationX;
                    _dY = this._contentTranslationY;

                    //Calculating these offset with the connection with A), B), C) points to self centering the key content during zoom.
                    _startTX = ChildContent.Width / 2 - e.X;
                    _startTY = ChildContent.Height / 2 - e.Y;
                    break;
                case GestureStatus.Running:
                    
                    var oldZoom = ZoomLevel;

                    
                    // Assigning ZoomLevel goes through ZoomChanged, so the stored value can differ
                    // from this product once clamped.
                    ZoomLevel = _currentZoom * e.Scale;         // BindableProperty calculates with checking Constraints [MinZoom, BaxZoom] here


                    // Comparing after clamping keeps the content from drifting while the zoom sits
                    // at a limit.
                    if (ZoomLevel == oldZoom)
                        break;                                  // If the Zoom didn't change at all, no need to continue and move the child's translation.


                    //These 4 lines is to combine the current pan and zoom, then to anchor to the correct space scaled up.
                    // A) calculating the connecting length between the scaled lower-left point of the original size content(user's finger point on the key element), and the original lower-left point.
                    // B) deduct this offset by (MinumZoom) as a universe zoom base, then it will times current zoom-scale.
                    // C) after zoomed, the translation should anyway plus the last translation * current scale.
                    // conclusion: offset = (scaled lower-left point distance - original point distance ) x scale + origin translation, and this is statically equal to the scaled translation point.

                    _contentTranslationX = (e.Scale - MinimumZoom) * _startTX + _dX * e.Scale;  //A),B)
                    // Example for X: content 400 wide, pinch at x 100, no prior translation,
                    // e.Scale 1.7. Then _startTX is 100 and the translation is (1.7 - 0.7) * 100 +
                    // 0 = 100.
                    _contentTranslationY = (e.Scale - MinimumZoom) * _startTY + _dY * e.Scale;  //A),B)

                    // ** Note: !!! e.Scale & ZoomLevel are both scaling factor, not actuall scale size.

                    break;
                // The final level becomes the base the next pinch multiplies.
                case GestureStatus.Completed:

                    if (ZoomLevel < MinimumZoom)
                    {
                        _currentZoom = MinimumZoom;
                        return;
                    }                      
                    if (ZoomLevel > MaximumZoom)
                    {
                        _currentZoom = MaximumZoom;
                        

                        return;
                    }
                    
                    _currentZoom = ZoomLevel;

                    break;
            }
        }

        /// <summary>
        /// Limits are half the visible size times the zoom. Example: a child 300 wide at zoom 2 may
        /// move up to ±300.
        /// </summary>
        public void OnPanEvent(GestureOverlayPanEvent e)
        {
            var contentBound = GetContentBounds();
            var absBoundX = contentBound[0] * ZoomLevel / 2;
            var absBoundY = contentBound[1] * ZoomLevel / 2;

            switch (e.Status)
            {
                case GestureStatus.Started:
                    // These fields are shared with the pinch handler. Each gesture's Started step
                    // overwrites them.
                    _startTX = _contentTranslationX;
                    _startTY = _contentTranslationY;
                    break;
                case GestureStatus.Running:

                    
                

                    // TotalX/TotalY are cumulative since the pan started, so they are added to the
                    // start translation rather than the current one.
                    var transX = _startTX + e.TotalX;
                    var transY = _startTY + e.TotalY;

                    //avoid content moving out of its parent screen border
                    if (Math.Abs(transX) < absBoundX)
                        _contentTranslationX = transX;
                    else
                        _contentTranslationX = transX > 0 ? absBoundX : -absBoundX;

                    if (Math.Abs(transY) < absBoundY)
                        _contentTranslationY = transY;
                    else
                        _contentTranslationY = transY > 0 ? absBoundY : -absBoundY;

                    break;
            }
        }

        /// <summary>
        /// Taps and touches are ignored here. These members exist only to satisfy
        /// IGestureOverlayListener.
        /// </summary>
        public void OnTouchDown(GestureOverlayTapEvent e){ }

        public void OnTouchRelease(){ }

        public void OnTapEvent(GestureOverlayTapEvent e){ }

        public void OnDoubleTapEvent(GestureOverlayTapEvent e){ }

        #region Class

        public class ScaleEventArgs : EventArgs
        {
            public double Scale { get; set; }
        }

        #endregion
    }
}
