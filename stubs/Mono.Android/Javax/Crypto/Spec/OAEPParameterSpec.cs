// Stand-in for Mono.Android's Javax.Crypto.Spec.OAEPParameterSpec and PSource.
using Java.Security.Spec;

namespace Javax.Crypto.Spec
{
    public partial class OAEPParameterSpec : IAlgorithmParameterSpec
    {
        public string DigestAlgorithm { get; }
        public IAlgorithmParameterSpec MGFParameters { get; }

        public OAEPParameterSpec(string mdName, string mgfName, IAlgorithmParameterSpec mgfSpec, PSource pSrc)
        {
            DigestAlgorithm = mdName;
            MGFParameters = mgfSpec;
        }
    }

    // Only the default (empty) OAEP label, the one .NET uses.
    public partial class PSource
    {
        public sealed partial class PSpecified : PSource
        {
            public static PSpecified Default { get; } = new PSpecified();
        }
    }
}
