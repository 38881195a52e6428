/*
 * Stateless routing effect pointing at its named platform implementation.
 */
using Xamarin.Forms;

namespace Bill.Effects
{
    public class WebviewToBouncesEffect : RoutingEffect
    {
        public WebviewToBouncesEffect() : base("STNamespace.WebviewToBouncesEffect")
        {
        }
    }
}
