/*
 * Regex checks on number text, all returning false for null or empty input. IsAnyNumber accepts
 * -5, .5 and 3.14 but not 5. or +5. IsPureInteger needs digits only, with an optional leading
 * minus. IsStrictDecimal needs digits on both sides of the point, so .5 fails.
 */
using System.Text.RegularExpressions;

namespace PriviNor.Utilities
{
    public class NumberValidator
    {
        public static bool IsAnyNumber(string input)
        {
            if (string.IsNullOrEmpty(input))
                return false;
            return Regex.IsMatch(input, @"^-?\d*\.?\d+$");
        }

        public static bool IsPureInteger(string input)
        {
            if (string.IsNullOrEmpty(input))
                return false;
            return Regex.IsMatch(input, @"^-?\d+$");
        }

        public static bool IsStrictDecimal(string input)
        {
            if (string.IsNullOrEmpty(input))
                return false;

            return Regex.IsMatch(input, @"^-?\d+\.\d+$");
        }
    }
}
