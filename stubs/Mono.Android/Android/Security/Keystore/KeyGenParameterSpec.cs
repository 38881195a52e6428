// Stand-in for Mono.Android's Android.Security.Keystore.KeyGenParameterSpec (API 23+): the alias, size and purposes of a key-store pair.
using System;
using Java.Security.Spec;
using Java.Util;

namespace Android.Security.Keystore
{
    public sealed partial class KeyGenParameterSpec : IAlgorithmParameterSpec
    {
        public string KeystoreAlias { get; private set; }
        public int KeySize { get; private set; } = 2048;

        public sealed partial class Builder
        {
            private readonly KeyGenParameterSpec _spec = new KeyGenParameterSpec();

            /// <summary>
            /// The purposes are dropped here; Android's spec keeps them and its key store enforces
            /// them.
            /// </summary>
            public Builder(string keystoreAlias, KeyStorePurpose purposes)
            {
                _spec.KeystoreAlias = keystoreAlias;
            }

            public Builder SetKeySize(int keySize) { _spec.KeySize = keySize; return this; }

            public Builder SetAlgorithmParameterSpec(IAlgorithmParameterSpec spec)
            {
                // Only an RSAKeyGenParameterSpec is accepted, and only its key size is kept;
                // Android's builder stores any spec as given.
                _spec.KeySize = ((RSAKeyGenParameterSpec)spec).Keysize;
                return this;
            }

            // Digests, paddings, block modes, validity and user authentication are not enforced by this store.
            public Builder SetDigests(params string[] digests) => this;
            public Builder SetSignaturePaddings(params string[] paddings) => this;
            public Builder SetEncryptionPaddings(params string[] paddings) => this;
            public Builder SetBlockModes(params string[] blockModes) => this;
            public Builder SetCertificateNotBefore(Date date) => this;
            public Builder SetCertificateNotAfter(Date date) => this;
            public Builder SetUserAuthenticationValidityDurationSeconds(int seconds) => this;
            public Builder SetRandomizedEncryptionRequired(bool required) => this;
            public KeyGenParameterSpec Build() => _spec;
        }
    }

    [Flags]
    public enum KeyStorePurpose
    {
        Encrypt = 1,
        Decrypt = 2,
        Sign = 4,
        Verify = 8
    }
}
