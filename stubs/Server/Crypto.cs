// Part of the backend server stand-in: the hash, AES and one-time-code arithmetic.
// Hash is the app's SSHash: Base64(SHA1(UTF8(text))). AES is the app's SSAES: AES-256-CBC, key =
// SHA256(UTF8(key + postfix)), a 16-byte IV in front of the cipher text, all in Base64. The
// two-factor code is standard TOTP (RFC 6238: HMAC-SHA1, 30 s steps, 6 digits, Base32 secret), so an
// authenticator app given the setup key produces the same codes.
using System.Security.Cryptography;
using System.Text;

namespace Stubs.Server
{
    public static class Crypto
    {
        public static string Hash(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(SHA1.HashData(bytes));
        }

        /// <summary>
        /// Compares two Base64 hashes in constant time; a null or empty one never matches.
        /// </summary>
        public static bool HashEquals(string? expected, string? given)
        {
            if (string.IsNullOrEmpty(expected) || string.IsNullOrEmpty(given))
            {
                return false;
            }
            byte[] a = Encoding.ASCII.GetBytes(expected);
            byte[] b = Encoding.ASCII.GetBytes(given);
            return CryptographicOperations.FixedTimeEquals(a, b);
        }

        public static string Encrypt(string plain, string key, string postfix)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = AesKey(key, postfix);
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(plain);
                        cs.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns null when the text is not Base64, too short, or does not decrypt with this key.
        /// </summary>
        public static string? Decrypt(string cipher, string key, string postfix)
        {
            try
            {
                byte[] data = Convert.FromBase64String(cipher);
                if (data.Length < 32 || (data.Length - 16) % 16 != 0)
                {
                    return null;
                }
                using (Aes aes = Aes.Create())
                {
                    aes.Key = AesKey(key, postfix);
                    byte[] iv = new byte[16];
                    Array.Copy(data, iv, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                        return new UTF8Encoding(false, true).GetString(plain);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] AesKey(string key, string postfix)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(key + postfix));
        }

        public static string RandomDigits(int count)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                sb.Append((char)('0' + RandomNumberGenerator.GetInt32(10)));
            }
            return sb.ToString();
        }

        public static string RandomPassword()
        {
            const string letters = "abcdefghjkmnpqrstuvwxyz23456789";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                sb.Append(letters[RandomNumberGenerator.GetInt32(letters.Length)]);
            }
            return sb.ToString();
        }

        public static string NewTwoFactorSecret()
        {
            return Base32Encode(RandomNumberGenerator.GetBytes(10));
        }

        /// <summary>
        /// The TOTP code of a Base32 secret for the 30-second step that holds the given time.
        /// </summary>
        public static string TotpCode(string secret, DateTimeOffset time)
        {
            return TotpAt(Base32Decode(secret), time.ToUnixTimeSeconds() / 30);
        }

        /// <summary>
        /// True when the code matches the current step or the one before or after it.
        /// </summary>
        public static bool TotpMatches(string secret, string code, DateTimeOffset time)
        {
            byte[] key = Base32Decode(secret);
            long step = time.ToUnixTimeSeconds() / 30;
            for (long s = step - 1; s <= step + 1; s++)
            {
                if (TotpAt(key, s) == code)
                {
                    return true;
                }
            }
            return false;
        }

        private static string TotpAt(byte[] key, long step)
        {
            byte[] counter = BitConverter.GetBytes(step);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(counter);
            }
            byte[] mac = HMACSHA1.HashData(key, counter);
            int offset = mac[mac.Length - 1] & 0x0f;
            int binary = ((mac[offset] & 0x7f) << 24) | (mac[offset + 1] << 16) | (mac[offset + 2] << 8) | mac[offset + 3];
            return (binary % 1000000).ToString("D6");
        }

        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public static string Base32Encode(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            int buffer = 0;
            int bits = 0;
            foreach (byte b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    sb.Append(Base32Alphabet[(buffer >> (bits - 5)) & 31]);
                    bits -= 5;
                }
            }
            if (bits > 0)
            {
                sb.Append(Base32Alphabet[(buffer << (5 - bits)) & 31]);
            }
            return sb.ToString();
        }

        public static byte[] Base32Decode(string text)
        {
            List<byte> bytes = new List<byte>();
            int buffer = 0;
            int bits = 0;
            foreach (char c in text.ToUpperInvariant())
            {
                int value = Base32Alphabet.IndexOf(c);
                if (value < 0)
                {
                    continue;
                }
                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bytes.Add((byte)((buffer >> (bits - 8)) & 0xff));
                    bits -= 8;
                }
            }
            return bytes.ToArray();
        }
    }
}
