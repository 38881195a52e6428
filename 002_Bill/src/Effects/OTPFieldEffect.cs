/*
 * Stateless routing effect; its platform counterpart is looked up by name.
 */
using Xamarin.Forms;

namespace Bill.Effects
{
    public class OTPFieldEffect : RoutingEffect
    {
        public OTPFieldEffect() : base("STNamespace.OTPFieldEffect")
        {
        }
    }
}
