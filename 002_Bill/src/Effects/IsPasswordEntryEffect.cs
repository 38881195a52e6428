/*
 * Routing effect that resolves to the platform implementation registered under this qualified
 * name.
 */
using Xamarin.Forms;

namespace Bill.Effects
{
    public class IsPasswordEntryEffect : RoutingEffect
    {
        public IsPasswordEntryEffect() : base("STNamespace.IsPasswordEntryEffect")
        {
        }
    }
}
