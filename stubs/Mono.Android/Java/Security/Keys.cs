// Stand-in for Mono.Android's Java.Security key types (IKey, IPublicKey, IPrivateKey, KeyPair), RSA keys held by .NET's RSA.
using System.Security.Cryptography;

namespace Java.Security
{
    public partial interface IKey
    {
        string Algorithm { get; }
        byte[] GetEncoded();
    }

    public partial interface IPublicKey : IKey
    {
    }

    public partial interface IPrivateKey : IKey
    {
    }

    public partial class KeyPair
    {
        public IPublicKey Public { get; }
        public IPrivateKey Private { get; }

        internal KeyPair(RSA rsa)
        {
            Public = new RsaPublicKey(rsa);
            Private = new RsaPrivateKey(rsa);
        }
    }

    internal abstract class RsaKey : IKey
    {
        internal RSA Rsa { get; }

        protected RsaKey(RSA rsa)
        {
            Rsa = rsa;
        }

        public string Algorithm => "RSA";
        public abstract byte[] GetEncoded();
    }

    internal sealed class RsaPublicKey : RsaKey, IPublicKey
    {
        internal RsaPublicKey(RSA rsa) : base(rsa) { }

        // X.509 SubjectPublicKeyInfo, as Java encodes a public key.
        public override byte[] GetEncoded() => Rsa.ExportSubjectPublicKeyInfo();
    }

    internal sealed class RsaPrivateKey : RsaKey, IPrivateKey
    {
        internal RsaPrivateKey(RSA rsa) : base(rsa) { }

        // A key-store private key never leaves the store.
        public override byte[] GetEncoded() => null;
    }
}
