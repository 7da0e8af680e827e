/*
 * String helpers for parsing loose booleans, comparing without case, detecting web links, and
 * splitting comma lists with trimming.
 */
using System;

namespace DecoupledUtilities
{
    public static class StringExtension
    {
        /// <summary>
        /// Translate input string to boolean
        /// </summary>
        /// <returns>False if match any of below options (case insensitive): "" || "0" || "false" || "no" || "n"
        /// True otherwise</returns>
        public static bool ToBool(this string input)
        {
            // Only "0" is compared exactly. " false" with spaces, or "yes", gives true, and null
            // gives false.
            return !(string.IsNullOrEmpty(input) ||
                     input == "0" ||
                     input.Equals("false", StringComparison.OrdinalIgnoreCase) ||
                     input.Equals("no", StringComparison.OrdinalIgnoreCase) ||
                     input.Equals("n", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Both null gives true, and exactly one null gives false. Otherwise the comparison is
        /// ordinal and ignores case.
        /// </summary>
        public static bool EqualIgnoreCase(this string input, string compare)
        {
            if (input == null || compare == null)
            {
                return input == compare;
            }

            return input.Equals(compare, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsHttpLink(this string str)
        {
            if (str == null)
            {
                return false;
            }

            return str.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                   || str.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        public static string RemoveHtml(this string str)
        {
            return StringUtil.RemoveHtml(str);
        }

        public static string[] SplitBibleReference(this string str)
        {
            // "John 3:16, Mark 1:1" becomes ["John 3:16", "Mark 1:1"].
            return SplitAndTrim(str, ',');
        }

        public static string[] SplitAndTrim(this string str, char separator)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Array.Empty<string>();
            }

            // Empty entries are removed before trimming, so ",,a" gives ["a"] but " ,a" gives ["",
            // "a"].
            var trimmedArr = str.Split(new[] {separator}, StringSplitOptions.RemoveEmptyEntries);
            for (var index = 0; index < trimmedArr.Length; index++)
            {
                trimmedArr[index] = trimmedArr[index].Trim();
            }

            return trimmedArr;
        }
    }
}
