// Stand-in for Mono.Android's Java.Security.Cert.Certificate: the self-signed certificate of a key-store pair.
namespace Java.Security.Cert
{
    public partial class Certificate
    {
        public IPublicKey PublicKey { get; }

        internal Certificate(IPublicKey publicKey)
        {
            PublicKey = publicKey;
        }
    }
}
