using System.Text.RegularExpressions;

namespace Bill.Helpers
{
    /// <summary>
    /// Helper pour la verification d une adresse email
    /// </summary>
    public static class MailHelper
    {
        static readonly Regex MailFormat = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]{2,}$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Valide une adresse email : une partie locale, un @, un domaine avec une extension
        /// </summary>
        public static bool Validate(string input)
        {
            return input != null && MailFormat.IsMatch(input.Trim());
        }
    }
}
