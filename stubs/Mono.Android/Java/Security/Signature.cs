// Stand-in for Mono.Android's Java.Security.Signature: SHA256withRSA (PKCS#1 v1.5) by .NET's RSA.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Java.Security
{
    public partial class Signature
    {
        private readonly MemoryStream _data = new MemoryStream();
        private RSA _rsa;

        public static Signature GetInstance(string algorithm)
        {
            // Other names throw NotSupportedException here, where Java throws
            // NoSuchAlgorithmException.
            return algorithm == "SHA256withRSA" ? new Signature() : throw new NotSupportedException(algorithm);
        }

        public void InitSign(IPrivateKey privateKey)
        {
            _rsa = ((RsaKey)privateKey).Rsa;
            _data.SetLength(0);
        }

        public void InitVerify(IPublicKey publicKey)
        {
            _rsa = ((RsaKey)publicKey).Rsa;
            _data.SetLength(0);
        }

        public void Update(byte[] data)
        {
            _data.Write(data, 0, data.Length);
        }

        public byte[] Sign()
        {
            // Before InitSign this fails on a null key rather than with Java's SignatureException.
            var signature = _rsa.SignData(_data.ToArray(), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            _data.SetLength(0);
            return signature;
        }

        public bool Verify(byte[] signature)
        {
            var result = _rsa.VerifyData(_data.ToArray(), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            _data.SetLength(0);
            return result;
        }
    }
}
