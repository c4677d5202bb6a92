/*
 * Hashes text as UTF-8 with MD5 and renders the 16-byte digest as 32 lowercase hex characters,
 * turning BitConverter output such as AB-01-... into ab01....
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LivingDoc.SpecFlowPlugin
{
    public interface IHashUtil
    {
        string MD5Hash(string text);
    }

    public class HashUtil : IHashUtil
    {
        public string MD5Hash(string text)
        {
            using (MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider())
            {
                return BitConverter.ToString(md5CryptoServiceProvider.ComputeHash(new UTF8Encoding().GetBytes(text)))
                    .ToLowerInvariant()
                    .Replace("-", string.Empty);
            }
        }
    }
}
