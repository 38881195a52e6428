// Stand-in for Android's touch dispatch to the Forms renderers: a gesture the phone makes reaches the renderers of the views under its first finger as Android hands a
// view tree its MotionEvents (a group on the way may intercept the rest; otherwise the innermost view that takes the first touch gets the rest), in pixels from each view.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    internal static class Touches
    {
        const int Moves = 6;
        const int FrameMillis = 16;

        /// <summary>A finger down and up at the view's centre; false when no renderer there takes it.</summary>
        internal static bool Tap(Element element) => Play(element, new[] { new[] { Centre(element) } });

        /// <summary>A finger thrown 150 dp to the left or right from the view's centre.</summary>
        internal static bool Swipe(Element element, bool left) => Play(element, Line(Centre(element), left ? -150 : 150, 0));

        /// <summary>A long press on the view, then the finger moved onto the other one and lifted.</summary>
        internal static bool Drag(Element element, Element onto)
        {
            Point from = Centre(element), to = Centre(onto);
            return Play(element, Line(from, to.X - from.X, to.Y - from.Y), ViewConfiguration.LongPressTimeout + 100);
        }

        /// <summary>Two fingers about the view's centre spread from 30 to 90 dp apart (or pinched from 90 to 30).</summary>
        internal static bool Pinch(Element element, bool spread)
        {
            Point centre = Centre(element);
            double from = spread ? 30 : 90, to = spread ? 90 : 30;
            return Play(element, Enumerable.Range(0, Moves + 1).Select(i => from + (to - from) * i / Moves).Select(d => new[] { centre.Offset(-d, 0), centre.Offset(d, 0) }).ToList());
        }

        /// <summary>Where the element shows on the screen (dp): its place in each parent with their translations, a list row below the rows before it.</summary>
        internal static Rectangle OnScreen(Element element)
        {
            double x = 0, y = 0;
            for (Element current = element; current != null; current = current.Parent)
            {
                if (current is VisualElement visual)
                {
                    x += visual.X + visual.TranslationX;
                    y += visual.Y + visual.TranslationY;
                }
                else if (current is Cell cell && cell.Parent is ListView list)
                    y += RowTop(list, cell);
            }
            return new Rectangle(x, y, (element as VisualElement)?.Width ?? 0, (element as VisualElement)?.Height ?? 0);
        }

        static Point Centre(Element element) => OnScreen(element).Center;

        static List<Point[]> Line(Point from, double dx, double dy) => Enumerable.Range(0, Moves + 1).Select(i => new[] { from.Offset(dx * i / Moves, dy * i / Moves) }).ToList();

        // Rows stack from the list's top, under its header, each as high as its view is laid out.
        static double RowTop(ListView list, Cell cell)
        {
            double top = Math.Max(0, (list.HeaderElement as VisualElement)?.Height ?? 0);
            foreach (Cell row in ((ITemplatedItemsView<Cell>)list).TemplatedItems.TakeWhile(row => row != cell))
                top += Math.Max(0, (row as ViewCell)?.View?.Height ?? 0);
            return top;
        }

        // What a touch at the point lands on: a view there that takes touches drawn over the element (a later child of a layout holding it),
        // or under it when it lets touches through (an earlier child), else the element.
        static Element Hit(Element element, Point point)
        {
            var chain = new List<Element>();
            for (Element current = element; current != null; current = current.Parent)
                chain.Insert(0, current);
            for (int i = 0; i + 1 < chain.Count; i++)
            {
                if (!(chain[i] is Layout layout))
                    continue;
                List<Element> children = ((IElementController)layout).LogicalChildren.ToList();
                int at = children.IndexOf(chain[i + 1]);
                IEnumerable<Element> others = children.Skip(at + 1).Reverse();
                if (chain[i + 1] is VisualElement through && LetsThrough(through))
                    others = others.Concat(children.Take(at).Reverse());
                foreach (VisualElement other in others.OfType<VisualElement>())
                    if (Under(other, point) is Element found)
                        return found;
            }
            return element;
        }

        static bool LetsThrough(VisualElement view) => view.InputTransparent && !(view is Layout { CascadeInputTransparent: false });

        /// <summary>The view in the middle of the shown page that takes touches, if any.</summary>
        internal static Element Middle() => Platform.Current?.Roots.LastOrDefault() is Page page ? Under(page, new Point(AndroidDeviceInfo.Width / 2, AndroidDeviceInfo.Height / 2)) : null;

        // The deepest view of this one under the point that takes touches (a transparent layout may still hold some), through the pages shown.
        static Element Under(VisualElement view, Point point)
        {
            if (!view.IsVisible || LetsThrough(view) || !OnScreen(view).Contains(point))
                return null;
            IEnumerable<Element> children = view is NavigationPage navigation ? new[] { navigation.CurrentPage }
                : view is MultiPage<Page> pages ? new[] { pages.CurrentPage }
                : view is FlyoutPage flyout ? new[] { flyout.IsPresented ? flyout.Flyout : flyout.Detail }
                : view is Layout || view is Page ? ((IElementController)view).LogicalChildren : Enumerable.Empty<Element>();
            foreach (VisualElement child in children.OfType<VisualElement>().Reverse())
                if (Under(child, point) is Element found)
                    return found;
            return view.InputTransparent ? null : view;
        }

        // The fingers' places (screen, dp) step by step: the first step's fingers go down, the moves come holdMillis after it and a frame apart, the last step's fingers lift.
        static bool Play(Element element, IReadOnlyList<Point[]> steps, long holdMillis = FrameMillis)
        {
            var views = new List<(Element Element, AView View)>();
            for (Element current = Hit(element, steps[0][0]); current != null; current = current.Parent)
                if (Renderers.Of(current) is AView view)
                    views.Insert(0, (current, view));
            if (views.Count == 0)
                return false;
            long down = Environment.TickCount64, time = down;
            var events = new List<(MotionEventActions Action, long Time, Point[] Fingers)> { (MotionEventActions.Down, down, steps[0].Take(1).ToArray()) };
            if (steps[0].Length > 1)
                events.Add((MotionEventActions.PointerDown | (MotionEventActions)(1 << (int)MotionEventActions.PointerIndexShift), down, steps[0]));
            for (int i = 1; i < steps.Count; i++)
                events.Add((MotionEventActions.Move, time = down + holdMillis + FrameMillis * (i - 1), steps[i]));
            Point[] last = steps[steps.Count - 1];
            if (last.Length > 1)
                events.Add((MotionEventActions.PointerUp | (MotionEventActions)(1 << (int)MotionEventActions.PointerIndexShift), time, last));
            events.Add((MotionEventActions.Up, time, last.Take(1).ToArray()));

            int target = -1, captured = -1;
            foreach (var (action, eventTime, fingers) in events)
            {
                // The event as the view at index i sees it: in pixels from its corner.
                MotionEvent At(int i, MotionEventActions seen)
                {
                    float density = views[i].View.Context.Resources.DisplayMetrics.Density;
                    Rectangle place = OnScreen(views[i].Element);
                    MotionEvent e = MotionEvent.Obtain(down, eventTime, seen, fingers.Select(f => (float)(f.X * density)).ToArray(), fingers.Select(f => (float)(f.Y * density)).ToArray());
                    e.OffsetLocation((float)(-place.X * density), (float)(-place.Y * density));
                    return e;
                }
                if (captured >= 0)
                {
                    views[captured].View.OnTouchEvent(At(captured, action));
                    continue;
                }
                captured = Enumerable.Range(0, target >= 0 ? target : views.Count).FirstOrDefault(i => views[i].View is ViewGroup group && group.OnInterceptTouchEvent(At(i, action)), -1);
                if (captured >= 0)
                {
                    if (target >= 0)
                        views[target].View.OnTouchEvent(At(target, MotionEventActions.Cancel));
                    if (action == MotionEventActions.Down)
                        views[captured].View.OnTouchEvent(At(captured, action));
                    target = -1;
                }
                else if (action == MotionEventActions.Down)
                    target = Enumerable.Range(0, views.Count).Reverse().FirstOrDefault(i => views[i].View.OnTouchEvent(At(i, action)), -1);
                else if (target >= 0)
                    views[target].View.OnTouchEvent(At(target, action));
            }
            return target >= 0 || captured >= 0;
        }
    }
}
