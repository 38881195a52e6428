/*
 * A Grid that stacks an expanded header, and an optional collapsed header, over content that
 * reports its own scroll offset. Once the expanded header has a measured height, that height is
 * passed to the scrollable content so it can reserve matching space. Each scroll offset moves the
 * expanded header up. When the header's remaining visible height falls to the collapsed header's
 * height or less, the two headers swap opacity, optionally with a fade. Subscribers are told when
 * the offset passes beyond, or comes back within, the expanded header's height.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bill.Tools.Framework;

namespace Bill.Controls.Containers
{
    public class CollapsibleControl : Grid
    {

        #region Attributes

        public bool FadeDuringTransition { get; set; } = true;
        
        private ICollapsibleControlTrigger _scrollableContent;
        /// <summary>
        /// Keeps the collapse transition from starting again on every scroll event while the header
        /// stays collapsed.
        /// </summary>
        private bool _isCollapsed = false;
        /// <summary>
        /// Holds the last reported hidden state, so the event fires only when that state actually
        /// changes.
        /// </summary>
        private bool _expendContentIsHidden = false;
        private ContentView _expandedContent;
        private ContentView _collapsedContent;

        public event EventHandler<bool> ExpendedContentIsHiddenChanged;
        #endregion
        
        #region Properties

        public ContentView ExpandedContent
        {
            get => _expandedContent;
            set
            {
                _expandedContent = value;
                if (_expandedContent != null)
                {
                    // Reporting is retried on every size change, because the header height is not
                    // known until layout gives it a size.
                    _expandedContent.SizeChanged += ExpandedViewSizeChanged;
                    Children.Add(_expandedContent);
                }
            }
        }

        public ContentView CollapsedContent
        {
            get => _collapsedContent;
            set
            {
                _collapsedContent = value;
                if (_collapsedContent != null)
                {
                    // The collapsed header starts transparent and pinned to the top, so it sits
                    // over the expanded header and appears only during the collapse transition.
                    _collapsedContent.VerticalOptions = LayoutOptions.Start;
                    _collapsedContent.Opacity = 0;
                    Children.Add(_collapsedContent);
                }
            }
        }

        public ICollapsibleControlTrigger ScrollableContent
        {
            get => _scrollableContent;
            set
            {
                _scrollableContent = value;
                if (_scrollableContent != null)
                {
                    _scrollableContent.OnContentScroll += OnScrollableContentScrolled;
                    // Tries to report the header height at once, in case the expanded header was
                    // already measured before the trigger was set.
                    TransformViewsIfReady();
                }
            }
        }

        #endregion
        
        #region Event methods

        private void ExpandedViewSizeChanged(object sender, EventArgs e)
        {
            TransformViewsIfReady();
        }

        #endregion
        
        #region Visibility methods
        
        private void TransformViewsIfReady()
        {
            // A Height of 0 or less means the header is not laid out yet, so nothing is reported
            // until a later size change.
            if(ExpandedContent != null && ExpandedContent.Height > 0 && IsVisible && ScrollableContent != null)
            {
                // A negative HeightRequest means none was set, so the measured height is used.
                // Example: request -1 and height 120 gives 120; request 150 gives 150.
                var expandedViewHeight = this.ExpandedContent.HeightRequest < 0 ? this.ExpandedContent.Height : this.ExpandedContent.HeightRequest;
                ScrollableContent.UpdateViewOnCollapsibleHeaderDefined(expandedViewHeight);
            }
        }

        private void OnScrollableContentScrolled(object sender, double scrollY)
        {
            // A negative height means this grid has not been laid out yet.
            if(this.Height < 0 || ExpandedContent == null)
                return;
            
            // Height of the expanded header still on screen. Example: header 200 and scrollY 120
            // give 80; a collapsed header of 80 or more then triggers the collapse.
            var collapsedHeight = ExpandedContent.Height - scrollY;

            //Collapsed content can be not defined (if do do not want to)
            if (CollapsedContent == null)
            {
                TranslateExpandedContent(scrollY);
                return;
            }
            
            if (CollapsedContent.Height >= collapsedHeight)
            {
                if(!_isCollapsed)
                {
                    // The header is translated before the flag is set, so this call does not
                    // immediately start the expand transition. Further scrolls while collapsed
                    // skip translation.
                    TranslateExpandedContent(scrollY);
                    _isCollapsed = true;
                    CollapseTransitionAsync().FireAndForget();
                }
            }
            else
                TranslateExpandedContent(scrollY);
        }

        private void TranslateExpandedContent(double scrollY)
        {
            // Only upward moves are applied. A negative scrollY, such as an overscroll of -10,
            // keeps the header at 0; scrollY 50 gives -50.
            _expandedContent.TranslationY = (-scrollY) > 0 ? 0 : (-scrollY);

            // Reached while collapsed only when the remaining header height is again larger than
            // the collapsed header, so the expanded header is shown again.
            if (_isCollapsed)
            {
                _isCollapsed = false;
                ExpandTransitionAsync().FireAndForget();
            }


            // Strict comparisons leave the state unchanged when scrollY equals the header height
            // exactly.
            if (((scrollY > ExpandedContent.Height) && !_expendContentIsHidden))
            {
                _expendContentIsHidden = true;
                ExpendedContentIsHiddenChanged?.Invoke(this, _expendContentIsHidden);
            }
            else if (((scrollY < ExpandedContent.Height) && _expendContentIsHidden))
            {
                _expendContentIsHidden = false;
                ExpendedContentIsHiddenChanged?.Invoke(this, _expendContentIsHidden);
            }
        }
              
      
        /// <summary>
        /// Container opacities switch at once. The fade only affects the inner Content, which must
        /// not be null. Callers do not await this task.
        /// </summary>
        private async Task CollapseTransitionAsync()
        {
            _expandedContent.Opacity = 0;
            _collapsedContent.Opacity = 1;

            if (FadeDuringTransition)
            {
                CollapsedContent.Content.Opacity = 0;
                await CollapsedContent.Content.FadeTo(1);
            }
            else
            {
                CollapsedContent.Content.Opacity = 1;
            }
        }

        /// <summary>
        /// Mirrors the collapse transition: it shows the expanded header and fades its inner
        /// Content back in.
        /// </summary>
        private async Task ExpandTransitionAsync()
        {
            _collapsedContent.Opacity = 0;
            _expandedContent.Opacity = 1;

            if (FadeDuringTransition)
            {
                ExpandedContent.Content.Opacity = 0;
                await ExpandedContent.Content.FadeTo(1);
            }
            else
            {
                ExpandedContent.Content.Opacity = 1;
            }
            
        }
        
        #endregion

        
    }
}
