using System;
using System.Security.Cryptography;
using System.Text;

namespace AldeTra
{
    public static class SecurityUtil
    {
        /// <summary>
        /// MD5 of the UTF-8 text as 32 lowercase hex digits; passwords are sent hashed this way.
        /// </summary>
        public static string CalculateMD5Hash(string input)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty)));
        }
    }
}
