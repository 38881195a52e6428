// Stand-in for Mono.Android's Javax.Crypto.Cipher: RSA with PKCS#1 v1.5 or OAEP padding by .NET's RSA.
using System;
using System.Security.Cryptography;
using Java.Security;
using Java.Security.Spec;
using Javax.Crypto.Spec;

namespace Javax.Crypto
{
    public partial class Cipher
    {
        private readonly string _padding;
        private CipherMode _mode;
        private RSA _rsa;
        private RSAEncryptionPadding _rsaPadding;

        private Cipher(string padding)
        {
            _padding = padding;
        }

        // Takes "RSA/ECB/<padding>" with PKCS1Padding or OAEPPadding, in any case.
        public static Cipher GetInstance(string transformation)
        {
            var parts = (transformation ?? throw new ArgumentNullException(nameof(transformation))).ToUpperInvariant().Split('/');
            if (parts.Length != 3 || parts[0] != "RSA" || parts[1] != "ECB" || (parts[2] != "PKCS1PADDING" && parts[2] != "OAEPPADDING"))
                throw new NotSupportedException(transformation);
            return new Cipher(parts[2]);
        }

        public void Init(CipherMode opmode, IKey key)
        {
            Init(opmode, key, null);
        }

        public void Init(CipherMode opmode, IKey key, IAlgorithmParameterSpec @params)
        {
            _mode = opmode;
            _rsa = ((RsaKey)key).Rsa;
            _rsaPadding = _padding == "PKCS1PADDING" ? RSAEncryptionPadding.Pkcs1 : Oaep(@params as OAEPParameterSpec);
        }

        // Java's OAEPPadding defaults to SHA-1 for both the digest and MGF1; .NET takes one digest for both.
        private static RSAEncryptionPadding Oaep(OAEPParameterSpec spec)
        {
            var digest = spec?.DigestAlgorithm ?? "SHA-1";
            var mgfDigest = (spec?.MGFParameters as MGF1ParameterSpec)?.DigestAlgorithm ?? "SHA-1";
            // Java accepts differing digests, such as SHA-256 with MGF1 SHA-1; here they throw.
            if (digest != mgfDigest)
                throw new NotSupportedException(digest + " with MGF1 " + mgfDigest);
            return RSAEncryptionPadding.CreateOaep(new HashAlgorithmName(digest.Replace("-", "")));
        }

        public byte[] DoFinal(byte[] input)
        {
            return _mode == CipherMode.EncryptMode ? _rsa.Encrypt(input, _rsaPadding) : _rsa.Decrypt(input, _rsaPadding);
        }
    }

    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2
    }
}
