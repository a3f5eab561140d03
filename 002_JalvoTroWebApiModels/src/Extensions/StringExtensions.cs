/*
 * String helpers: one strips line and paragraph breaks, and the other tests whether text begins
 * with one of five lowercase vowel letters.
 */
namespace JalvoTro.Web.Api.Models.Extensions
{
    using System.Linq;

    public static class StringExtensions
    {
        public static string RemoveLineEndings(this string value)
        {
            // Null and empty input are returned unchanged, so null does not throw.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            string lineSeparator   = ((char)0x2028).ToString();
            string paragraphSeparator = ((char)0x2029).ToString();

            // Breaks are removed rather than replaced with spaces, so "a\nb" becomes "ab". U+2028
            // and U+2029 are removed too.
            return value.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty).Replace(lineSeparator, string.Empty).Replace(paragraphSeparator, string.Empty);
        }

        public static bool StartsWithVowel(this string value)
        {
            // Blank input returns false. Text with leading spaces tests the space, so " apple" is
            // false. 'y' and accented letters never count.
            if (string.IsNullOrWhiteSpace(value))
                return false;

            char[] vowels = new[] { 'a', 'e', 'i', 'o', 'u' };
            return vowels.Contains(value.ToLower().First());
        }
    }
}
