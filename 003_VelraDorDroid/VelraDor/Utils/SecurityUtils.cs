using System;
using System.Security.Cryptography;
using VelraDor.PlatformSpecific;
using Xamarin.Forms;

namespace VelraDor.Utils
{
    public static class SecurityUtils
    {
        /// <summary>
        /// Builds an ISO 9564 format 1 PIN block (nibbles: 1, the PIN's length, its digits, random
        /// fill up to 16) and enciphers it with RSA-OAEP under the platform's public key (Base64
        /// X.509). Returns the Base64 of the cipher.
        /// </summary>
        public static string GetEncryptPinBlock(string pin, string publicKey)
        {
            var nibbles = new byte[16];
            RandomNumberGenerator.Fill(nibbles);
            nibbles[0] = 1;
            nibbles[1] = (byte)pin.Length;
            for (int i = 0; i < pin.Length; i++)
                nibbles[2 + i] = (byte)(pin[i] - '0');

            var block = new byte[8];
            for (int i = 0; i < block.Length; i++)
                block[i] = (byte)((nibbles[2 * i] & 0xF) << 4 | nibbles[2 * i + 1] & 0xF);

            var cipher = DependencyService.Get<IPlatformEncryptionKeyHelper>().EncipherRSAOAEP(Convert.FromBase64String(publicKey), block);
            return Convert.ToBase64String(cipher);
        }
    }
}
