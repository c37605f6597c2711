using System;
using System.Security.Cryptography;
using System.Text;

namespace DranoVel.Core
{
    /// <summary>
    /// 解密帮助类
    /// </summary>
    public class HashHelper
    {
        public static readonly string myKey = "DranoVel.Core";

        /// <summary>
        /// AES-decrypts Base64 text whose first 16 bytes are the IV, with the SHA-256 hash of key
        /// as the AES key. Text that does not decrypt with that key gives string.Empty.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(text);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                    aes.IV = data.AsSpan(0, 16).ToArray();
                    return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), aes.IV));
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
