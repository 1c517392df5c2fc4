/*
 * Decrypts a Base64 payload whose first 16 bytes are the AES IV and the rest the ciphertext,
 * returning the plaintext read back as text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Linq;

namespace Ralbetor.Helpers
{
    public static class CryptoHelper
    {
        public static string DecryptAesFromBase64(string base64Content, string key)
        {
            byte[] fullCipher = Convert.FromBase64String(base64Content);
            byte[] iv = fullCipher.Take(16).ToArray();
            byte[] cipher = fullCipher.Skip(16).ToArray();

            using (Aes aes = Aes.Create())
            {
                // The key's UTF-8 bytes are used as is, so they must be 16, 24 or 32 bytes long.
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                using (var ms = new MemoryStream(cipher))
                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(cs))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
