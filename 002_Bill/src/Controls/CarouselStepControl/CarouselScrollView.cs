/*
 * A ScrollView whose ScrollToAsync overloads can be redirected to a handler in OnScrollTo, which
 * gets the scroll request as a CarouselScrollViewEventArgs and returns the Task that callers
 * await. When no handler is set, both overloads fall back to ScrollView's own scrolling. These
 * methods hide rather than override the base ones, so only calls made through a CarouselScrollView
 * reference reach the redirect.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Bill.Controls.CarouselStepControl
{
    public class CarouselScrollView : ScrollView
    {
        /// <summary>
        /// When non-null this handler replaces the base scrolling for both overloads, and its
        /// returned Task is what the caller awaits.
        /// </summary>
        public Func<CarouselScrollViewEventArgs, Task> OnScrollTo;

        /// <summary>
        /// Walks the RealParent chain upward: true if the element is this view or nested anywhere
        /// beneath it, false once the chain ends at null.
        /// </summary>
        private bool CheckElementBelongsToScrollViewer(Element element)
        {
            return Equals(element, this) || element.RealParent != null && CheckElementBelongsToScrollViewer(element.RealParent);
        }

        public Task ScrollToAsync(double x, double y, bool animated)
        {
            if (OnScrollTo != null)
            {
                // The duration is fixed at 500 ms; Item and Position keep their defaults in
                // Position mode.
                var args = new CarouselScrollViewEventArgs()
                {
                    DurationInMillisecond = 500,
                    Mode = ScrollToMode.Position,
                    IsAnimated = animated,
                    ScrollX = x,
                    ScrollY = y
                };
                return OnScrollTo(args);
            }

            return base.ScrollToAsync(x, y, animated);
        }

        public Task ScrollToAsync(Element item, ScrollToPosition position, bool animated)
        {
            if (OnScrollTo != null)
            {
                // These checks run only on the redirected path, in this order, so a null item with
                // an undefined position reports the position error first.
                if (!Enum.IsDefined(typeof(ScrollToPosition), position))
                    throw new ArgumentException("position is not a valid ScrollToPosition", "position");
                if (item == null)
                    throw new ArgumentNullException("item");
                if (!CheckElementBelongsToScrollViewer(item))
                    throw new ArgumentException("element does not belong to this ScrollView", "item");

                // The cast throws if the item is an Element that is not a VisualElement.
                var args = new CarouselScrollViewEventArgs
                {
                    DurationInMillisecond = 500,
                    Mode = ScrollToMode.Element,
                    IsAnimated = animated,
                    Position = position,
                    Item = (VisualElement) item
                };

                return OnScrollTo(args);
            }

            return base.ScrollToAsync(item, position, animated);
        }

        /// <summary>
        /// Mode tells the handler which fields apply: ScrollX and ScrollY for Position, Item and
        /// Position for Element.
        /// </summary>
        public class CarouselScrollViewEventArgs : EventArgs
        {
            public int DurationInMillisecond { get; set; }
            public ScrollToMode Mode { get; set; }
            public double ScrollX { get; set; }
            public double ScrollY { get; set; }
            public bool IsAnimated { get; set; }
            public VisualElement Item { get; set; }
            public ScrollToPosition Position { get; set; }
        }
    }
}
