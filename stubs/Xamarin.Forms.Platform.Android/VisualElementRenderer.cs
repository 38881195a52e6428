// Stand-in for the Forms Android renderers an app builds on: IVisualElementRenderer, VisualElementRenderer<TElement> (an Android view group over its element) and ListViewRenderer (its list drawn by the text renderer).
using Android.Content;
using Android.Views;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        void IVisualElementRenderer.SetElement(VisualElement element) => Element = (TElement)element;
    }

    public class ListViewRenderer : VisualElementRenderer<ListView>
    {
        public ListViewRenderer(Context context) : base(context)
        {
        }
    }
}
