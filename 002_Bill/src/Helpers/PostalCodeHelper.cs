/*
 * Validates a postal code: blank input passes only when the field is optional. Otherwise the
 * trimmed value must be 4 to 8 characters of ASCII letters, digits or spaces.
 */
using System;
using System.Text.RegularExpressions;

namespace Bill.Helpers
{
    public static class PostalCodeHelper
    {
        /// <summary>
        /// \040 is the octal escape for a space, so a value such as "SW1A 1AA" matches.
        /// </summary>
        private const string PostalCodeRegex = @"^[A-Za-z0-9\040]+$";

        public static bool Validate(string input, bool isMandatory)
        {
            if (isMandatory && string.IsNullOrWhiteSpace(input))
            {
                return false;
            }
            if (!isMandatory && string.IsNullOrWhiteSpace(input))
            {
                return true;
            }

            var value = input.Trim();

            return value.Length >= 4 && value.Length <= 8 &&
                Regex.IsMatch(value, PostalCodeRegex);
        }
    }
}
