/*
 * Encrypts and decrypts byte arrays with AES-CBC under the caller's key. Each Encrypt call draws a
 * new random IV and stores it in front of the cipher text, so Decrypt needs only the key.
 */
using System;
using System.Security.Cryptography;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Helpers
{
    /// <summary>
    /// AES-CBC with PKCS7 padding. The encrypted form is the random 16-byte IV followed by the
    /// cipher text.
    /// </summary>
    public static class AesCipher
    {
        private const int IvLength = 16;

        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(data, aes.IV);
                // PKCS7 pads the data to whole 16-byte blocks: 20 bytes of data give 32 bytes of
                // cipher text and a 48-byte result.
                var result = new byte[IvLength + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, result, 0, IvLength);
                Buffer.BlockCopy(cipher, 0, result, IvLength, cipher.Length);
                return result;
            }
        }

        public static byte[] Decrypt(byte[] encryptedData, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                return aes.DecryptCbc(encryptedData.AsSpan(IvLength), encryptedData.AsSpan(0, IvLength));
            }
        }
    }
}
