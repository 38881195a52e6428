/*
 * Stacks a collapsible header above a body view in a Grid and slides the header out of sight when
 * registered ListViews scroll far enough. Whenever the header's size changes, the body is pushed
 * down by the header height, and scroll-listener effects on the registered list views are removed
 * and added again. Scroll callbacks collapse the header once the offset reaches ScrollYThreshold
 * and expand it only when the offset returns to exactly zero. Both run a 250 ms animation that
 * moves header and body together, and _animationPlaying blocks size and scroll handling until it
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bill.Effects;
using Bill.Tools.Framework;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Containers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParallaxContainer : Grid
    {
        /// <summary>
        /// Carries the visible header height: the measured height after a resize or expand, 0 on
        /// collapse, and the raw height when it is zero or negative.
        /// </summary>
        public event EventHandler<double> HeaderVisibilityChanged;

        public static readonly BindableProperty CollapsableHeaderProperty =
            BindableProperty.Create(nameof(CollapsableHeader), typeof(View), typeof(ParallaxContainer),
                propertyChanged: CollapsableHeaderChanged);

        public static readonly BindableProperty ContentBodyProperty =
            BindableProperty.Create(nameof(ContentBody), typeof(View), typeof(ParallaxContainer),
                propertyChanged: ContentBodyChanged);

        /// <summary>
        /// Vertical scroll offset at which the header collapses; defaults to 200.
        /// </summary>
        public static readonly BindableProperty ScrollYThresholdProperty =
            BindableProperty.Create(nameof(ScrollYThreshold), typeof(double), typeof(ParallaxContainer),
                200d);

        public View CollapsableHeader
        {
            get => (View) GetValue(CollapsableHeaderProperty);
            set => SetValue(CollapsableHeaderProperty, value);
        }

        public View ContentBody
        {
            get => (View) GetValue(ContentBodyProperty);
            set => SetValue(ContentBodyProperty, value);
        }

        public double ScrollYThreshold
        {
            get => (double) GetValue(ScrollYThresholdProperty);
            set => SetValue(ScrollYThresholdProperty, value);
        }

        /// <summary>
        /// Both setters below append rather than replace, so setting one twice registers two list
        /// views and none are ever removed from this list.
        /// </summary>
        private List<ListView> _triggeringListViews = new List<ListView>();

        public ListView TriggeringListView
        {
            set => _triggeringListViews.Add(value);
        }

        public ListView TriggeringListViewAdditional
        {
            set => _triggeringListViews.Add(value);
        }

        private double _headerInitialHeight;
        private bool _animationPlaying;
        private bool _headerCollapsed;

        public ParallaxContainer()
        {
            InitializeComponent();
        }

        private static void CollapsableHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only Layout<View> values are added and subscribed; any other View is stored in the
            // property but never shown.
            if (!(newValue is Layout<View> collapsableHeader))
            {
                return;
            }

            var thiz = (ParallaxContainer) bindable;
            collapsableHeader.VerticalOptions = LayoutOptions.Start;
            thiz.CollapsableHeader.SizeChanged += thiz.HeaderSizeChanged;
            thiz.Children.Add(collapsableHeader);
        }

        private static void ContentBodyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thiz = (ParallaxContainer) bindable;
            if (!(newValue is Layout<View> contentBody))
            {
                return;
            }

            thiz.Children.Add(contentBody);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (CollapsableHeader != null)
            {
                CollapsableHeader.BindingContext = BindingContext;
            }

            ContentBody.BindingContext = BindingContext;
        }

        public void HeaderSizeChanged(object sender, EventArgs e)
        {
            if (_animationPlaying)
            {
                return;
            }

            var sendingView = (View) sender;

            // Clearing effects first keeps one listener per list view across repeated resizes; on
            // the zero-height path below they stay removed, so scrolling does nothing.
            DetachEventHandlers();

            if (sendingView.Height <= 0)
            {
                ContentBody.TranslationY = 0;
                HeaderVisibilityChanged?.Invoke(this, sendingView.Height);
                return;
            }

            if (_triggeringListViews == null)
            {
                return;
            }

            // Example: a header 120 high places the body 120 lower, directly under the header
            // instead of behind it.
            ContentBody.TranslationY = sendingView.Height;
            HeaderVisibilityChanged?.Invoke(this, sendingView.Height);
            AttachScrollListener();
        }

        private void AttachScrollListener()
        {
            foreach (var triggeringListView in _triggeringListViews)
            {
                ListViewSrollListenerEffect effect = new ListViewSrollListenerEffect
                {
                    OnScrollChangedAction = ScrollChanged
                };
                
                triggeringListView.Effects.Add(effect);
            }
        }

        private void DetachEventHandlers()
        {
            if (_triggeringListViews == null)
            {
                return;
            }

            foreach (var triggeringListView in _triggeringListViews)
            {
                triggeringListView.Effects
                    .OfType<ListViewSrollListenerEffect>()
                    .ToList()
                    .ForEach(effect => triggeringListView.Effects.Remove(effect));
            }
        }

        private void ScrollChanged(double scrollX, double scrollY)
        {
            if (_animationPlaying)
            {
                return;
            }

            // Example with the default threshold of 200: offset 150 does nothing, 210 collapses,
            // and later offsets are ignored until one is exactly 0.
            if (!_headerCollapsed && scrollY >= ScrollYThreshold)
            {
                CollapseHeader();
                return;
            }

            if (_headerCollapsed && scrollY == 0)
            {
                ExpandHeader();
                return;
            }
        }

        private void CollapseHeader()
        {
            _headerCollapsed = true;

            HeaderVisibilityChanged?.Invoke(this, 0);

            // A negative translation equal to the height moves the header fully above its own top
            // edge.
            AnimateHeader(-CollapsableHeader.Height);
        }

        private void ExpandHeader()
        {
            _headerCollapsed = false;

            HeaderVisibilityChanged?.Invoke(this, CollapsableHeader.Height);

            AnimateHeader(0);
        }

        private void AnimateHeader(double translationTarget)
        {
            ThreadHelper.InvokeOnUIThread(() =>
            {
                // The flag is set inside the UI-thread action and cleared only by the animation's
                // finished callback.
                _animationPlaying = true;

                CollapsableHeader.Animate(
                    "CollapseHeader",
                    collapseAmount =>
                    {
                        CollapsableHeader.TranslationY = collapseAmount;
                        // The body tracks the header's bottom edge: with height 120 and
                        // collapseAmount -60 it sits at 60, reaching 0 when fully collapsed.
                        ContentBody.TranslationY = CollapsableHeader.Height + collapseAmount;
                    },
                    CollapsableHeader.TranslationY,
                    translationTarget,
                    16,
                    250,
                    Easing.SinIn,
                    finished: (i, i1) => _animationPlaying = false);
            });
        }
    }
}
