/*
 * Lets any view open a zoomed image popup when tapped, driven by an attached ZoomUrl string. A
 * non-empty value adds one tap recognizer, tagged with a fixed ClassId so that later changes find
 * it instead of adding another. On tap, the view's current ZoomUrl is passed to a popup view
 * model, which is pushed through the navigation service. An empty value adds nothing and leaves
 * any existing recognizer in place.
 */
using System.Linq;
using Bill.Services;
using Bill.UI.Divers;
using Xamarin.Forms;

namespace Bill.AttachedProperties
{
    /// <summary>
    /// Allow to add Tap Gesture Recognizer on view to open zoom image popin
    /// </summary>
    public static class ZoomImage
    {
        public static readonly BindableProperty ZoomUrlProperty =
            BindableProperty.CreateAttached(
                propertyName: "ZoomUrl",
                returnType: typeof(string),
                declaringType: typeof(ZoomImage),
                defaultValue: string.Empty,
                propertyChanged: ZoomUrlChanged);

        /// <summary>
        /// Tag stored in ClassId that marks the recognizer this class added.
        /// </summary>
        private const string zoomGestureId = "ZoomTapGesture";

        public static string GetZoomAvailable(BindableObject view)
        {
            return (string)view.GetValue(ZoomUrlProperty);
        }

        public static void SetZoomAvailable(BindableObject view, string value)
        {
            view.SetValue(ZoomUrlProperty, value);
        }

        private static void ZoomUrlChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is View view && newValue is string)
            {
                if (!string.IsNullOrEmpty((string)newValue))
                {
                    var zoomGesture = view.GestureRecognizers.FirstOrDefault(g => g is TapGestureRecognizer t && ((TapGestureRecognizer)g).ClassId == zoomGestureId) as TapGestureRecognizer;
                    if (zoomGesture == null)
                    {
                        zoomGesture = new TapGestureRecognizer { ClassId = zoomGestureId };
                        zoomGesture.Tapped += ViewTapped;
                        view.GestureRecognizers.Add(zoomGesture);
                    }
                }
            }
        }

        private static void ViewTapped(object sender, System.EventArgs e)
        {
            // The URL is read at tap time, so a later ZoomUrl change takes effect without a new
            // recognizer.
            var zomPopin = new PopUpImageViewModel(((View)sender).GetValue(ZoomUrlProperty).ToString());
            DependencyService.Get<NavigationService>().PushPopin(zomPopin);
        }
    }
}
