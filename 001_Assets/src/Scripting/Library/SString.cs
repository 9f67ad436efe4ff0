using TeldeVik.Scripting.Scene;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace TeldeVik.Scripting.Library
{
    /// <summary>
    /// String Utility Class for scripts
    /// </summary>
    public class SString
    {
        /// <summary>
        /// The script owner of this class
        /// </summary>
        SScript owner;
        /// <summary>
        /// Provides string utility methods.
        /// </summary>
        /// <param name="sScript">String Utility Class's owner</param>
        public SString(SScript sScript)
        {
            owner = sScript;
        }

        /// <summary>
        /// Compute MD5 hash of some input string
        /// </summary>
        /// <param name="input">Input to compute hash on</param>
        /// <returns>The MD5 hash as a string</returns>
        public static string MD5(string input)
        {
            return MD5Wrapper.Md5Sum(input);
        }

        /// <summary>
        /// Compute SHA1 hash of some input string.
        /// </summary>
        /// <param name="input">Input string to hash</param>
        /// <returns>The Hash as a string</returns>
        public static string SHA1(string input)
        {
            using (var sha = new SHA1Managed())
            {
                byte[] textData = Encoding.UTF8.GetBytes(input);
                byte[] hash = sha.ComputeHash(textData);
                var hashBuilder = new StringBuilder(hash.Length * 2);
                foreach (var i in hash)
                    hashBuilder.Append(i.ToString("X2"));
                return hashBuilder.ToString();
            }
        }
        /// <summary>
        /// Search for and replace a particular pattern in a given input to something else.
        /// </summary>
        /// <param name="old">The original input</param>
        /// <param name="pattern">The pattern to search and replace</param>
        /// <param name="replace">The new string to replace the old pattern with</param>
        /// <returns>The processed string</returns>
        public static string Replace(string old, string pattern, string replace)
        {
            return old.Replace(pattern, replace);
        }
        /// <summary>
        /// Randomly generates a GUID
        /// </summary>
        /// <returns>A randomly generated GUID</returns>
        public static string GenerateGUID()
        {
            return Guid.NewGuid().ToString("N");
        }
        /// <summary>
        /// Base64 encodes utf-8 string input.
        /// </summary>
        /// <param name="input">Input utf-8 string</param>
        /// <returns>Base64 encoded output string</returns>
        public static string Base64Encode(string input)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
        }

        /// <summary>
        /// Base64 encodes bytes into a base64 encoded string
        /// </summary>
        /// <param name="input">Input byte array</param>
        /// <returns>Base64 encoded output string of input</returns>
        public static string Base64Encode(byte[] input)
        {
            return Convert.ToBase64String(input);
        }

        /// <summary>
        /// Base64 decodes a base64 encoded string input into a utf-8 string output
        /// </summary>
        /// <param name="input">Base64 encoded input string</param>
        /// <returns>Base64 decoded utf-8 output string</returns>
        public static string Base64Decode(string input)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(input));
        }

        /// <summary>
        /// Convert a UTF-8 input string into a byte array
        /// </summary>
        /// <param name="input">A UTF-8 input string</param>
        /// <returns>Input string as a byte array</returns>
        public static byte[] GetBytes(string input)
        {
            return Encoding.UTF8.GetBytes(input);
        }
        /// <summary>
        /// Turn a given byte array input into a UTF-8 encoded string
        /// </summary>
        /// <param name="bytes">A byte array input</param>
        /// <returns>The input bytes as a UTF-8 string</returns>
        public static string GetString(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// URI encode some input
        /// </summary>
        /// <param name="input">The input string</param>
        /// <returns>The URI encoded string</returns>
        public static string EncodeURL(string input)
        {
            return WWW.EscapeURL(input);
        }

        /// <summary>
        /// URI decode some input
        /// </summary>
        /// <param name="input">The input string</param>
        /// <returns>The decoded URI string</returns>
        public static string DecodeURL(string input)
        {
            return WWW.UnEscapeURL(input);
        }

    }
}
