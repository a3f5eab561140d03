/*
 * Collects stateless static helpers for compass labels, email and password checks, string
 * chunking, random tokens, time averaging and formatting, and collection conversion. Several of
 * them are extension methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace PelraRio.Common
{
    public static class Utilities
    {
        public static string DegreesToCardinal(double degrees)
        {
            string[] cardinals = new[] { "N", "NE", "E", "SE", "S", "SW", "W", "NW", "N" };

            // Each 45-degree sector maps to a label. For example, 100 gives 2.22, which rounds to
            // 2 and "E", and 350 gives 7.78, which rounds to 8 and the trailing "N". Math.Round
            // rounds halves to even, so 22.5 gives 0.5, then 0 and "N".
            return cardinals[(int)Math.Round((degrees % 360) / 45)];
        }

        /// <summary>
        /// Determines if supplied email is in email address format (name@domain.com).
        /// </summary>
        public static bool IsValidEmail(string email, out string errorMessage)
        {
            bool valid = false;
            errorMessage = string.Empty;

            try
            {
                var mailAddress = new MailAddress(email.Trim());

                // MailAddress also accepts a display name with the address in angle brackets.
                // Comparing the parsed address with the trimmed input rejects that form.
                valid = mailAddress.Address == email.Trim();
            }
            catch (Exception ex)
            {
                // Every parse failure ends here, including a null email failing at Trim, and the
                // method returns false with the exception's message.
                errorMessage = ex.Message;
            }

            return valid;
        }

        /// <summary>
        /// Splits the supplied string by chunk size. 
        /// </summary>
        public static IEnumerable<string> Split(string str, int chunkSize)
        {
            // Only whole chunks are returned, so "abcdefg" with size 3 gives "abc" and "def" and
            // drops "g". chunkSize must be positive, and the substrings are built lazily during
            // enumeration.
            return Enumerable.Range(0, str.Length / chunkSize)
                .Select(i => str.Substring(i * chunkSize, chunkSize));
        }

        /// <summary>
        /// Creates a Base64 token for key purposes based on the supplied key length
        /// </summary>
        public static string GenerateToken(int length)
        {
            System.Security.Cryptography.RNGCryptoServiceProvider crypto = new System.Security.Cryptography.RNGCryptoServiceProvider();
            // length counts random bytes, not characters; Base64 turns 32 bytes into a
            // 44-character token.
            byte[] tokenData = new byte[length];
            crypto.GetBytes(tokenData);
            return Convert.ToBase64String(tokenData);
        }

        private static string InvalidLengthPasswordText { get; } = "Password must be at least 6 characters.";
        private static string InvalidPasswordText { get; } = "Password must contain at least one uppercase and one lowercase letter.";
        private static string EmptyPasswordText { get; } = "Password must not be empty";

        /// <summary>
        /// Checks to see if the supplied password is valid per the following password rules:
        /// Is not Empty
        /// Length >= 6
        /// Contains at least one Uppercase and one Lowercase Character
        /// 
        /// Returns Error Message if Invalid, string.Empty if it is valid
        /// </summary>
        public static string IsValidPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
                return EmptyPasswordText;
            else if (password.Length < 6)
                return InvalidLengthPasswordText;
            else if (!Regex.IsMatch(password, @"\w*([A-Z])\w*"))
                return InvalidPasswordText;
            else if (!Regex.IsMatch(password, @"\w*([a-z])\w*"))
                return InvalidPasswordText;

            return string.Empty;
        }

        /// <summary>
        /// Determines if the text is empty or alphanumeric. </summary>
        public static bool IsAlphaNumericOrEmpty(this string character)
        {
            // Null and whitespace-only text pass. Otherwise only ASCII letters, digits and spaces
            // are allowed, so "a-b" fails.
            if (string.IsNullOrWhiteSpace(character))
                return true;
            

            return Regex.IsMatch(character, "^[0-9a-zA-Z ]+$");
        }

        /// <summary>
        /// Calculate the average time of two DateTimeOffsets.
        /// </summary>
        public static DateTimeOffset AverageTime(DateTimeOffset firstTime, DateTimeOffset secondTime)
        {
            var halfSpan = (secondTime - firstTime);
            // Adds half the difference to the first time, so argument order doesn't matter: 10:00
            // and 11:00 give 10:30. An odd tick count truncates, and the result keeps firstTime's
            // offset.
            return firstTime + new TimeSpan(halfSpan.Ticks / 2);
        }

        /// <summary>
        /// The text form local storage keeps for sync times: invariant culture, milliseconds and
        /// offset, the same as the storage layer writes.
        /// </summary>
        public static string ToStringWithMs(this DateTimeOffset dateTime)
            => dateTime.ToString("MM/dd/yy H:mm:ss.fff zzz", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Like SafeToArray: a null sequence gives an empty collection.
        /// </summary>
        public static MvvmCross.ViewModels.MvxObservableCollection<T> SafeToObservableCollection<T>(this IEnumerable<T> source)
            => new MvvmCross.ViewModels.MvxObservableCollection<T>(source ?? Enumerable.Empty<T>());
    }
}
