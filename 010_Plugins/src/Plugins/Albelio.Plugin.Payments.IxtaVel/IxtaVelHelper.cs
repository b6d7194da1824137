/*
 * Turns a salt and selected fields into the string and the SHA-512 digest both sides compare.
 */
using System.Collections.Generic;
using System.Text;

namespace Albelio.Plugin.Payments.IxtaVel
{
    public class IxtaVelHelper
    {
        /// <summary>
        /// Starts with data["salt"] and appends '|' plus each listed column that is present and
        /// non-empty. For salt S, amount "10.00" and an empty city, the result is "S|10.00".
        /// Returns that string and its hash.
        /// </summary>
        public string[] gethash(string[] hash_columns, IDictionary<string, string> data)
        {
            string hashdata = data["salt"];
            foreach (string column in hash_columns)
            {
                if (data.ContainsKey(column))
                {
                    if (!string.IsNullOrEmpty(data[column]))
                    {
                        hashdata += '|' + data[column];
                    }
                }
            }
            string[] hash = new string[] { hashdata, Generatehash512(hashdata) };
            return hash;
        }

        public string Generatehash512(string text)
        {
            byte[] message = Encoding.UTF8.GetBytes(text);
            UnicodeEncoding UE = new UnicodeEncoding();

            System.Security.Cryptography.HashAlgorithm hashString = new System.Security.Cryptography.SHA512Managed();
            string hex = "";
            byte[] hashValue;
            hashValue = hashString.ComputeHash(message);
            foreach (byte x in hashValue)
            {
                // Two lowercase hex digits per byte, uppercased at the end, giving 128 characters.
                hex += string.Format("{0:x2}", x);
            }
            return hex.ToUpper();

        }
    }
}
