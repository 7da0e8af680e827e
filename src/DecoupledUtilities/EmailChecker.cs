using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DecoupledUtilities
{
    /// <summary>
    /// Class that validates string as an e-mail address.
    /// </summary>
    public static class EmailChecker
    {
        /// <summary>Regex matching the local part and the domain part of an e-mail address</summary>
        private const string EMAIL_DETECT_REGEX =
            @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";

        /// <summary>
        /// DomainMapper sets this during the Replace call, and IsValidEmail reads it straight
        /// afterwards.
        /// </summary>
        private static bool invalid;

        /// <summary>
        /// Checks if given string is an e-mail address.
        /// 
        /// Checks both the local part (before @) and the domain part (after @)
        /// 
        /// The email cannot contain spaces as local parts can contain quoted (containing extra
        /// special values such as space, @ or /) strings separated by periods, however, extra
        /// whitespace is not allowed outside of quotes. So no spaces anywhere makes sense.
        /// </summary>
        /// <param name="strIn">String to check</param>
        /// <returns>true if this is an email address, otherwise false.</returns>
        public static bool IsValidEmail(string strIn)
        {
            // Reset on every call so a failed domain from an earlier check does not carry over.
            invalid = false;
            if (String.IsNullOrEmpty(strIn))
                return false;

            // Use IdnMapping class to convert Unicode domain names.
            try
            {
                // Group 2 is everything after the first @. It is converted to its ASCII form so
                // the ASCII-only pattern below can accept internationalised domains.
                strIn = Regex.Replace(strIn, @"(@)(.+)$", DomainMapper,
                    RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }

            // The domain could not be converted, so the address is rejected.
            if (invalid)
                return false;

            // Return true if string is in valid e-mail format.
            try
            {
                // The timeout caps matching time. Running out of time counts as not valid.
                return Regex.IsMatch(strIn,
                    EMAIL_DETECT_REGEX,
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Match evaluator for the Replace above: group 1 is the @, group 2 the domain.
        /// </summary>
        private static string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            IdnMapping idn = new IdnMapping();

            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                // Sets the flag instead of throwing so Replace can finish, then the caller checks
                // it.
                invalid = true;
            }
            return match.Groups[1].Value + domainName;
        }
    }
}
