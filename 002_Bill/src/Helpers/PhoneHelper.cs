using System;
using System.Net.NetworkInformation;

namespace Bill.Helpers
{
    /// <summary>
    /// Helper pour la verification et l'aide à la creation d un numero de telephone
    /// </summary>
    public static class PhoneHelper
    {
        /// <summary>
        /// Taille maximum d un numero de telephone
        /// </summary>
        public static int MaxLenghtForPhoneNumber = 16;

        /// <summary>
        /// Taille minimum d un numero de telephone
        /// </summary>
        public static int MInLenghtForPhoneNumber = 10;

        /// <summary>
        /// Valide un numero de telephone
        /// </summary>
        /// <param name="input">Numero de telephone</param>
        /// <param name="isMandatory">si True, Nullable</param>
        /// <returns></returns>
        public static bool Validate(string input, bool isMandatory)
        {
            // Blank input fails when the number is mandatory and passes when it is optional,
            // before any format check.
            if (isMandatory && string.IsNullOrWhiteSpace(input))
            {
                return false;
            }
            if (!isMandatory && string.IsNullOrWhiteSpace(input))
            {
                return true;
            }

            // The first character must be a digit or '+', and the length must be 10 to 16. The
            // remaining characters are not checked, so "0612-34 56 78" passes.
            if ((string.IsNullOrWhiteSpace(input) ||
                (!int.TryParse(input[0].ToString(), out _) && input[0] != '+') ||
                input.Length < MInLenghtForPhoneNumber || input.Length > MaxLenghtForPhoneNumber))
            {
                return false;
            }
            return true;
        }
    }
}
