/*
 * Routing effect resolved purely through the qualified name passed to base.
 */
using Xamarin.Forms;

namespace Bill.Effects
{
    public class NakedEntryEffect : RoutingEffect
    {
        public NakedEntryEffect() : base("STNamespace.NakedEntryEffect")
        {
        }
    }
}
