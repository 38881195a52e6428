// Stand-in for Mono.Android's Android.Security.KeyPairGeneratorSpec (API 18-22): the alias and size of a key-store pair.
using Android.Content;
using Java.Math;
using Java.Security.Spec;
using Java.Util;
using Javax.Security.Auth.X500;

namespace Android.Security
{
    public sealed partial class KeyPairGeneratorSpec : IAlgorithmParameterSpec
    {
        public string KeystoreAlias { get; private set; }
        public int KeySize { get; private set; } = 2048;

        public sealed partial class Builder
        {
            private readonly KeyPairGeneratorSpec _spec = new KeyPairGeneratorSpec();

            public Builder(Context context) { }

            public Builder SetAlias(string alias) { _spec.KeystoreAlias = alias; return this; }
            public Builder SetKeySize(int keySize) { _spec.KeySize = keySize; return this; }
            // The self-signed certificate's serial, subject and validity are not kept: nothing reads them back.
            public Builder SetSerialNumber(BigInteger serialNumber) => this;
            public Builder SetSubject(X500Principal subject) => this;
            public Builder SetStartDate(Date startDate) => this;
            public Builder SetEndDate(Date endDate) => this;
            public KeyPairGeneratorSpec Build() => _spec;
        }
    }
}
