/*
 * Turns text into Base64 cipher text and back with a shared key and postfix. Encrypt and Decrypt
 * derive the same key through GetKey, and Decrypt relies on Encrypt's layout: the first 16 bytes
 * are the IV, the rest are the cipher blocks.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lanvitec.Security.Encryption.AES
{
    /// <summary>
    /// AES-256-CBC. The key is SHA256(key + postfix); a random IV is put in front of the cipher
    /// text and the whole is returned as Base64, so a server holding the key and the postfix can
    /// decrypt it.
    /// </summary>
    public class SSAES
    {
        public string Encrypt(string StrPlain, string StrKey, string StrPostfix)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey(StrKey, StrPostfix);
                aes.GenerateIV();

                using (MemoryStream ms = new MemoryStream())
                {
                    // The IV is written before the CryptoStream opens, so it stays unencrypted at
                    // the front.
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(StrPlain);
                        cs.Write(bytes, 0, bytes.Length);
                    }
                    // This runs only after the CryptoStream is disposed, because disposing it
                    // writes the final padded block.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public string Decrypt(string StrCipher, string StrKey, string StrPostfix)
        {
            byte[] data = Convert.FromBase64String(StrCipher);

            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey(StrKey, StrPostfix);
                byte[] iv = new byte[16];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;

                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    // For example, 5 plain bytes pad to one block, so the data is 32 bytes and
                    // bytes 16 to 31 are decrypted.
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private byte[] GetKey(string StrKey, string StrPostfix)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // Key and postfix are joined before hashing, so "ab"+"c" and "a"+"bc" give the
                // same 32-byte key.
                return sha.ComputeHash(Encoding.UTF8.GetBytes(StrKey + StrPostfix));
            }
        }
    }
}
