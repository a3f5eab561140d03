/*
 * Encrypts and decrypts strings with a key and IV derived from a password, producing and accepting
 * Base64 text. Both directions rebuild the same algorithm from the password and the fixed salt, so
 * a value decrypts only with the password that encrypted it. Null or empty input yields an empty
 * string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PelraRio.Common
{
    public static class Crypto
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        public static string Encrypt(string textToEncrypt, string encryptionPassword)
        {
            var rijndaelManaged = GetAlgorithm(encryptionPassword);

            if (textToEncrypt == null || textToEncrypt == "") return "";
            byte[] encrypted;
            using (ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV))
            {
                byte[] plainText = System.Text.Encoding.UTF8.GetBytes(textToEncrypt);
                encrypted = InMemoryCrypt(plainText, encryptor);
            }
            return System.Convert.ToBase64String(encrypted);
        }

        public static string Decrypt(string encryptedText, string encryptionPassword)
        {
            var rijndaelManaged = GetAlgorithm(encryptionPassword);

            if (encryptedText == null || encryptedText == "") return "";
            byte[] decrypted;

            using (ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV))
            {
                // FromBase64String throws FormatException for text that is not valid Base64.
                byte[] bytes = System.Convert.FromBase64String(encryptedText);
                decrypted = InMemoryCrypt(bytes, decryptor);
            }
            return System.Text.Encoding.UTF8.GetString(decrypted);
        }

        /// <summary>
        /// Disposing the CryptoStream flushes the final padded block into the MemoryStream before
        /// ToArray reads it, and reading any earlier would lose that last block.
        /// </summary>
        private static byte[] InMemoryCrypt(byte[] data, ICryptoTransform transform)
        {
            MemoryStream memory = new MemoryStream();
            using (Stream stream = new CryptoStream(memory, transform, CryptoStreamMode.Write))
            {
                stream.Write(data, 0, data.Length);
            }
            return memory.ToArray();
        }

        private static RijndaelManaged GetAlgorithm(string encryptionPassword)
        {
            Rfc2898DeriveBytes rfcDB = new Rfc2898DeriveBytes(encryptionPassword, Salt);
            RijndaelManaged r = new RijndaelManaged();
            // With the default 256-bit key and 128-bit block, this takes 32 key bytes and then 16
            // IV bytes. Each GetBytes continues the same derived stream, so the key must always be
            // drawn before the IV.
            int keyBytes = r.KeySize / 8;
            int ivBytes = r.BlockSize / 8;
            r.Key = rfcDB.GetBytes(keyBytes);
            r.IV = rfcDB.GetBytes(ivBytes);
            return r;
        }
    }
}
