/*
 * Encrypts text to Base64 and back with one key built into the class, so every side that uses this
 * class shares the key. Decrypt takes the first 16 bytes as the IV that Encrypt wrote there.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SkyVuEngine.Core.Crypto
{
    /// <summary>
    /// AES-256 in CBC mode between text and Base64: a fresh IV leads each cipher text.
    /// </summary>
    public class StandardEncryption
    {
        private const string KEY = "SkyVuNetwork-StandardEncryption!";
        private const int IV_LENGTH = 16;

        public string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(KEY);
                // Aes.Create makes a random IV, and CBC pads with PKCS7: 5 bytes of text give 16
                // of cipher, 32 with the IV, and 44 Base64 characters.
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                byte[] data = new byte[IV_LENGTH + cipher.Length];
                aes.IV.CopyTo(data, 0);
                cipher.CopyTo(data, IV_LENGTH);
                return Convert.ToBase64String(data);
            }
        }

        public string Decrypt(string text)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(KEY);
                byte[] plain = aes.DecryptCbc(data.AsSpan(IV_LENGTH), data.AsSpan(0, IV_LENGTH));
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
