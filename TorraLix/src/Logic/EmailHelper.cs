using System.Text.RegularExpressions;

namespace TorraLix.Logic
{
    /// <summary>
    /// Provides e-mail address checks.
    /// </summary>
    public sealed class EmailHelper
    {
        /// <summary>
        /// Trims the address in place and returns true when it has the form name@domain.tld.
        /// A null address is not valid.
        /// </summary>
        public static bool IsEmailAddressValid(ref string emailAddress)
        {
            if (emailAddress == null)
            {
                return false;
            }

            emailAddress = emailAddress.Trim();
            return Regex.IsMatch(emailAddress, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
        }
    }
}
