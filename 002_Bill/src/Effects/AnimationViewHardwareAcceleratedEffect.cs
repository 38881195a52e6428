/*
 * Carries no logic of its own and routes to the platform effect registered under the
 * resolution-group-qualified name.
 */
using Xamarin.Forms;

namespace Bill.Effects
{
    public class AnimationViewHardwareAcceleratedEffect : RoutingEffect
    {
        public AnimationViewHardwareAcceleratedEffect() : base("STNamespace.AnimationViewHardwareAcceleratedEffect")
        {
        }
    }
}
