/*
 * Prefix that routing effects join with an effect name, as ListViewDisableSelectionEffect does, to
 * resolve the platform effect.
 */
namespace Bill.Effects
{
    public static class EffectsConfiguration
    {
        public const string EffectsNamespace = "STNamespace";
    }
}
