/*
 * Makes random decimal digit strings from a cryptographic generator and renders bytes as uppercase
 * hex without separators.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace VelraDor.Utils
{
    public static class CommonUtils
    {
        public static string GenerateRandomStringNumber(int length)
        {
            // Each digit is drawn on its own from 0 to 9; length 3 may give "048", and length 0
            // gives "".
            return string.Concat(Enumerable.Range(0, length).Select(_ => RandomNumberGenerator.GetInt32(10)));
        }

        public static string ByteArrayToString(byte[] bytes)
        {
            // For example, the bytes 0x1F, 0xA0 give "1FA0".
            return Convert.ToHexString(bytes);
        }
    }
}
