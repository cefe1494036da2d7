using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Secure
{
    /// <summary>
    /// PlayerPrefs ints that, when secure, store neither key nor value as plain text. A secure value
    /// that does not read back, e.g. one changed by hand, gives the default.
    /// </summary>
    public static class SecurePlayerPrefs
    {
        static readonly byte[] secret = SHA256.HashData(Encoding.UTF8.GetBytes("Secure.SecurePlayerPrefs"));

        public static int GetInt(string key, int defaultValue, bool isSecure)
        {
            if (!isSecure)
                return PlayerPrefs.GetInt(key, defaultValue);

            string secureKey = HashKey(key);
            if (!PlayerPrefs.HasKey(secureKey))
                return defaultValue;

            try
            {
                // Nonce, tag and cipher text; the key is bound in, so a value moved to another key fails too.
                byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(secureKey));
                byte[] plain = new byte[stored.Length - 28];
                using (AesGcm aes = new AesGcm(secret, 16))
                    aes.Decrypt(stored.AsSpan(0, 12), stored.AsSpan(28), stored.AsSpan(12, 16), plain, Encoding.UTF8.GetBytes(secureKey));
                return BitConverter.ToInt32(plain, 0);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static void SetInt(string key, int value, bool isSecure)
        {
            if (!isSecure)
            {
                PlayerPrefs.SetInt(key, value);
                return;
            }

            string secureKey = HashKey(key);
            byte[] plain = BitConverter.GetBytes(value);
            byte[] stored = new byte[28 + plain.Length];
            RandomNumberGenerator.Fill(stored.AsSpan(0, 12));
            using (AesGcm aes = new AesGcm(secret, 16))
                aes.Encrypt(stored.AsSpan(0, 12), plain, stored.AsSpan(28), stored.AsSpan(12, 16), Encoding.UTF8.GetBytes(secureKey));
            PlayerPrefs.SetString(secureKey, Convert.ToBase64String(stored));
        }

        static string HashKey(string key)
        {
            return Convert.ToHexString(HMACSHA256.HashData(secret, Encoding.UTF8.GetBytes(key)));
        }
    }
}
