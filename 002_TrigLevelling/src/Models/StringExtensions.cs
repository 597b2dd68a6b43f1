/*
 * Adds an extension that capitalises the first character of a string.
 */
namespace TrigLevelling.Models
{
    public static class StringExtensions
    {
        public static string FirstLetterToUpper(this string str)
        {
            if (str == null)
                return null;

            // "abc" becomes "Abc"; a one-character string is upper-cased whole, and empty stays
            // empty.
            if (str.Length > 1)
                return char.ToUpper(str[0]) + str.Substring(1);

            return str.ToUpper();
        }
    }
}
