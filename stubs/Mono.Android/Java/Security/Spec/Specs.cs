// Stand-in for Mono.Android's Java.Security.Spec types: key and parameter specs.
using Java.Math;

namespace Java.Security.Spec
{
    public partial interface IAlgorithmParameterSpec
    {
    }

    public partial interface IKeySpec
    {
    }

    public partial class X509EncodedKeySpec : IKeySpec
    {
        private readonly byte[] _encoded;

        public X509EncodedKeySpec(byte[] encodedKey)
        {
            _encoded = (byte[])encodedKey.Clone();
        }

        public byte[] GetEncoded() => (byte[])_encoded.Clone();
    }

    public partial class RSAKeyGenParameterSpec : IAlgorithmParameterSpec
    {
        public static BigInteger F4 { get; } = new BigInteger(65537);

        public int Keysize { get; }

        // .NET's RSA always takes F4 as its public exponent.
        public RSAKeyGenParameterSpec(int keysize, BigInteger publicExponent)
        {
            Keysize = keysize;
        }
    }

    public partial class MGF1ParameterSpec : IAlgorithmParameterSpec
    {
        /// <summary>
        /// Java's predefined instances, such as one for SHA-256, are absent; build one from the
        /// digest name.
        /// </summary>
        public string DigestAlgorithm { get; }

        public MGF1ParameterSpec(string mdName)
        {
            DigestAlgorithm = mdName;
        }
    }
}
