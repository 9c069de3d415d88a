/*
 * Computes a SHA-1 digest of the string's UTF-8 bytes and returns it Base64-encoded, so every
 * result is 28 characters long.
 */
using Plugin.Media.Abstractions;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lanvitec.VMS.Mobile
{
    public class SSHash
    {
        // add SHA-1 hashing
        public string GetHash(string StrInput)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(StrInput);
            
            SHA1Managed sha1 = new SHA1Managed();
            return Convert.ToBase64String(sha1.ComputeHash(bytes));
        }
    }
}
