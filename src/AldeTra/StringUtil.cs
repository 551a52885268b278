using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace AldeTra
{
    /// <summary>
    /// Text formatting helpers. Numbers are grouped by thousands with a space, as the player's
    /// credits text is ("1 234 567").
    /// </summary>
    public static class StringUtil
    {
        static readonly NumberFormatInfo _groups = new NumberFormatInfo { NumberGroupSeparator = " ", NegativeSign = "-" };
        static readonly Regex _email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static string FormatNumbers(int value)
        {
            return value.ToString("#,0", _groups);
        }

        /// <summary>
        /// Whole credits grouped by thousands; fractions are rounded, e.g. -1500.4 gives "-1 500".
        /// </summary>
        public static string FormatCredits(double value)
        {
            return ((long)Math.Round(value)).ToString("#,0", _groups);
        }

        public static string FormatCredits(this int value)
        {
            return FormatNumbers(value);
        }

        /// <summary>
        /// A numeric text is formatted as credits; any other text is returned as it is.
        /// </summary>
        public static string FormatCredits(string value)
        {
            double d;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? FormatCredits(d) : value;
        }

        public static string RichTextColor(Color color, string text)
        {
            return ColorUtil.RichTextColor(color, text);
        }

        public static string RichTextSize(int size, string text)
        {
            return "<size=" + size + ">" + text + "</size>";
        }

        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && _email.IsMatch(email.Trim());
        }

        public static string FirstCharToUpper(string s)
        {
            return string.IsNullOrEmpty(s) ? s : char.ToUpper(s[0]) + s.Substring(1);
        }
    }
}
