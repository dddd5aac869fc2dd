/*
 * Encrypts text with AES and reverses it; each result is Base64 of a fresh 16-byte IV followed by
 * the cipher bytes, the layout DecryptString splits apart.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace NorneRia.Classes
{
    /// <summary>
    /// AES over the remember-me cookie text; the key comes from the Web.config setting CookieCryptoKey.
    /// </summary>
    internal static class AesCrypto
    {
        private static byte[] Key
        {
            get
            {
                // SHA-256 turns a setting of any length into a 32-byte, 256-bit key; the key is
                // recomputed on every read.
                using (SHA256 sha = SHA256.Create())
                    return sha.ComputeHash(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["CookieCryptoKey"]));
            }
        }

        internal static string EncryptString(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                // A fresh IV for each call makes equal texts encrypt differently.
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText);
                    // With the default CBC mode and PKCS7 padding, "hello" (5 bytes) pads to 16
                    // bytes; adding the 16-byte IV gives 32 bytes, which is 44 Base64 characters.
                    return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
                }
            }
        }

        internal static string DecryptString(string cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = data.Take(16).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
    }
}
