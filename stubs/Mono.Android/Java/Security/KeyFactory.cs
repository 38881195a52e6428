// Stand-in for Mono.Android's Java.Security.KeyFactory: RSA public keys read from their X.509 encoding by .NET.
using System;
using System.Security.Cryptography;
using Java.Security.Spec;

namespace Java.Security
{
    public partial class KeyFactory
    {
        public static KeyFactory GetInstance(string algorithm)
        {
            return algorithm == "RSA" ? new KeyFactory() : throw new NotSupportedException(algorithm);
        }

        public IPublicKey GeneratePublic(IKeySpec keySpec)
        {
            var rsa = RSA.Create();
            rsa.ImportSubjectPublicKeyInfo(((X509EncodedKeySpec)keySpec).GetEncoded(), out _);
            return new RsaPublicKey(rsa);
        }
    }
}
