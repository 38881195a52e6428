using System;
using System.Security.Cryptography;
using System.Text;

namespace Bill.Tools.Framework
{
    /// <summary>
    /// Hash of the request check numbers and the encryption of the authentication payload.
    /// </summary>
    public static class CryptoHelper
    {
        public class AesData
        {
            public byte[] Data { get; set; }

            public byte[] Iv { get; set; }
        }

        /// <summary>SHA-512 of the UTF-8 text, as lower-case hexadecimal.</summary>
        public static string SHA512(string text)
        {
            var hash = System.Security.Cryptography.SHA512.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        /// <summary>AES-256-CBC with PKCS7 padding under a fresh random IV, which comes back with the cipher text.</summary>
        public static AesData AES256(string plainText, string keyAsBase64String)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(keyAsBase64String);
                aes.GenerateIV();
                var data = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV, PaddingMode.PKCS7);
                return new AesData { Data = data, Iv = aes.IV };
            }
        }
    }
}
