using System;
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Views;
using Bill.Controls;
using Bill.Droid;
using Bill.UI.ListeMemo;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ListViewWithDragAndDrop), typeof(ListViewWithDragAndDropRenderer))]

namespace Bill.Droid
{
    /// <summary>
    /// Reorders a drag-enabled list: a row held for a long press follows the finger and is dropped on the row under it when it lifts; the
    /// list's items take the new order and the control reports it (InvokeListChanged). A finger that moves before the long press scrolls.
    /// </summary>
    public class ListViewWithDragAndDropRenderer : ListViewRenderer
    {
        readonly int _touchSlop;
        int _held = -1;
        bool _dragging;
        float _downX, _downY;

        public ListViewWithDragAndDropRenderer(Context context) : base(context)
        {
            _touchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    _held = ((ListViewWithDragAndDrop)Element).IsDragEnabled ? RowAt(ev.GetY()) : -1;
                    _downX = ev.GetX();
                    _downY = ev.GetY();
                    break;
                case MotionEventActions.Move when _held >= 0:
                    if (ev.EventTime - ev.DownTime >= ViewConfiguration.LongPressTimeout)
                        return _dragging = true;
                    if (Math.Abs(ev.GetX() - _downX) > _touchSlop || Math.Abs(ev.GetY() - _downY) > _touchSlop)
                        _held = -1;
                    break;
            }
            return false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!_dragging)
                return base.OnTouchEvent(e);
            if (e.ActionMasked == MotionEventActions.Up)
                Drop(_held, RowAt(e.GetY()));
            _dragging = e.ActionMasked != MotionEventActions.Up && e.ActionMasked != MotionEventActions.Cancel;
            return true;
        }

        void Drop(int from, int to)
        {
            var items = (IList)Element.ItemsSource;
            if (to == from)
                return;
            object item = items[from];
            items.RemoveAt(from);
            items.Insert(to, item);
            ((ListViewWithDragAndDrop)Element).InvokeListChanged(items.OfType<MemoEntryViewModel>().ToList());
        }

        // The row under y (pixels from the list's top; the last one below it): rows stack as high as their views are laid out.
        int RowAt(float y)
        {
            double top = Context.FromPixels(y);
            var rows = ((ITemplatedItemsView<Cell>)Element).TemplatedItems;
            for (int i = 0; i < rows.Count; i++)
                if ((top -= ((ViewCell)rows[i]).View.Height) < 0)
                    return i;
            return rows.Count - 1;
        }
    }
}
