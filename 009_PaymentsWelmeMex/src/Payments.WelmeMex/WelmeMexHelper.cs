/*
 * Builds the signing string for the outgoing request and the return post, then hashes it. gethash
 * starts with the salt and appends each listed column that has a value, in the order given, joined
 * by a pipe. Generatehash512 turns the result into upper-case SHA-512 hex.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Albelio.Plugin.Payments.WelmeMex
{
    public class WelmeMexHelper
    {
        public string[] gethash(string[] hash_columns, IDictionary<string, string> data)
        {
            string hash_string = data["salt"];
            string[] hasharray;
            foreach (string column in hash_columns)
            {
                // Columns missing from the dictionary, or holding null or empty values, are
                // skipped entirely, leaving no empty slot between pipes.
                if (data.ContainsKey(column))
                {
                    if (!string.IsNullOrEmpty(data[column]))
                    {
                        hash_string = hash_string + "|" + data[column];
                    }
                }
            }
            hasharray = new string[] { hash_string, Generatehash512(hash_string) };
            return hasharray;
        }

        public string Generatehash512(string text)
        {

            byte[] message = Encoding.UTF8.GetBytes(text);

            byte[] hashValue;
            SHA512Managed hashString = new SHA512Managed();
            string hex = "";
            hashValue = hashString.ComputeHash(message);
            foreach (byte x in hashValue)
            {
                hex += String.Format("{0:x2}", x);
            }
            // The 64 hash bytes become 128 hex characters.
            return hex.ToUpper();

        }
    }
}
