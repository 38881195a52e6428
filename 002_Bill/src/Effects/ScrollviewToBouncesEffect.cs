/*
 * Routing effect marker whose behaviour lives in the platform implementation it names.
 */
using Xamarin.Forms;

namespace Bill.Effects
{
    public class ScrollviewToBouncesEffect : RoutingEffect
    {
        public ScrollviewToBouncesEffect() : base("STNamespace.ScrollviewToBouncesEffect")
        {
        }
    }
}
