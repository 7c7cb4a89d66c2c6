/*
 * Derives one fixed AES key and IV from a SHA-256 hash of a built-in passphrase and uses them for
 * every save file. Encrypt turns UTF-8 text into Base64 ciphertext, and Decrypt reverses it. Each
 * call creates a new Aes object with the default mode and padding. Since the IV never changes, the
 * same text always encrypts to the same output.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 存档加密服务：存档文本以 AES 加密后按 Base64 写入文件，读取时解密。
    /// </summary>
    public class EncryptionService
    {
        private const string Passphrase = "IxvoVia.GameSave";

        private readonly byte[] key;
        private readonly byte[] iv;

        #region Singleton
        private class Nested
        {
            internal static readonly EncryptionService instance = new EncryptionService();
        }

        public static EncryptionService Instance
        {
            get { return Nested.instance; }
        }
        #endregion

        private EncryptionService()
        {
            using (var sha = SHA256.Create())
            {
                // SHA-256 yields 32 bytes: the first 16 become a 128-bit key and the last 16 the
                // IV. Changing the passphrase makes every existing save unreadable.
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Passphrase));
                key = new byte[16];
                iv = new byte[16];
                Buffer.BlockCopy(hash, 0, key, 0, 16);
                Buffer.BlockCopy(hash, 16, iv, 0, 16);
            }
        }

        public string Encrypt(string text)
        {
            var plain = Encoding.UTF8.GetBytes(text);
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(key, iv))
            {
                var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(cipher);
            }
        }

        public string Decrypt(string text)
        {
            // Trim removes whitespace or a trailing newline around the file text. Text that is not
            // valid Base64 throws FormatException, which SaveHelper.Load catches and logs.
            var cipher = Convert.FromBase64String(text.Trim());
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(key, iv))
            {
                var plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
