using System;
using System.Security.Cryptography;
using System.Text;

namespace Utilities
{
    /// <summary>
    /// The symmetric encryption shared with the backoffice: AES of the UTF-8 text with a fixed key
    /// and IV, as Base64.
    /// </summary>
    public class EncryptionUtils
    {
        // /!\ keep in sync with backoffice
        private static readonly byte[] KEY = Convert.FromBase64String("VRtYoKcDd3G4P8raml/lJXRbKytkTqk8H5PG50Y5oKk=");
        private static readonly byte[] IV = Convert.FromBase64String("vAh6Ybj9nKOHIbmr6wfGCw==");

        public static string Encrypt(string text)
        {
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(KEY, IV))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// Throws on text that Encrypt did not give (not Base64, or not a whole, padded cipher).
        /// </summary>
        public static string Decrypt(string encryptedText)
        {
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(KEY, IV))
            {
                var bytes = Convert.FromBase64String(encryptedText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
