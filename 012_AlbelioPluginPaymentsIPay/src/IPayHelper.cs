/*
 * Computes an SHA-512 digest of a string's UTF-8 bytes and returns it as uppercase hexadecimal,
 * two characters per byte, 128 characters in all.
 */
using System.Security.Cryptography;
using System.Text;

namespace Albelio.Plugin.Payments.IPay
{
    public class IPayHelper
    {
        public string GetSha512HashedValue(string value)
        {
            var hash = SHA512.Create();
            var bytes = hash.ComputeHash(Encoding.UTF8.GetBytes(value));

            var formatted = new StringBuilder();
            foreach (var item in bytes)
            {
                formatted.Append(item.ToString("X2"));
            }

            return formatted.ToString().ToUpper();
        }
    }
}
