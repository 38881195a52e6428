/*
 * Routing effect with no state; the platform side is found through the qualified name string.
 */
using Xamarin.Forms;

namespace Bill.Effects
{
    public class ListViewDisableBackgroundEffect : RoutingEffect
    {
        public ListViewDisableBackgroundEffect() : base("STNamespace.ListViewDisableBackgroundEffect")
        {
        }
    }
}
