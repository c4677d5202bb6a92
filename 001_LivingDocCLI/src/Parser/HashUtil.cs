/*
 * Hashes text as UTF-8 bytes with MD5 and returns the digest as 32 lowercase hex characters
 * without dashes; the parser uses it for title hashes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LivingDoc.CLI.Parser
{
    public class HashUtil : IHashUtil
    {
        public string MD5Hash(string text)
        {
            using (var md5 = new MD5CryptoServiceProvider())
            {
                return BitConverter.ToString(md5.ComputeHash(new UTF8Encoding().GetBytes(text))).ToLowerInvariant().Replace("-", string.Empty);
            }
        }
    }
}
