/*
 * Encrypts and decrypts byte arrays with AES-128 in CBC mode and PKCS7 padding, using APIKey.Key.
 * Each public call derives the key from the current APIKey.Key, builds a fresh cipher object and
 * runs the whole buffer through one TransformFinalBlock.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LidgrenServer
{
    public class AesEncryption
    {
        /// <summary>
        /// Takes the first 16 UTF-8 bytes of secretKey and zero-fills the rest, so a 5-byte key
        /// gives 5 key bytes followed by 11 zeros. The same array serves as both key and IV, so
        /// Encrypt and Decrypt agree only when both sides use the same key string.
        /// </summary>
        private static RijndaelManaged GetRijndaelManaged(String secretKey)
        {
            var keyBytes = new byte[16];
            var secretKeyBytes = Encoding.UTF8.GetBytes(secretKey);
            Array.Copy(secretKeyBytes, keyBytes, Math.Min(keyBytes.Length, secretKeyBytes.Length));
            return new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                KeySize = 128,
                BlockSize = 128,
                Key = keyBytes,
                IV = keyBytes
            };
        }

        /// <summary>
        /// PKCS7 adds between 1 and 16 bytes, so 20 input bytes become 32 and 16 become 32.
        /// </summary>
        private static byte[] Encrypt(byte[] plainBytes, RijndaelManaged rijndaelManaged)
        {
            return rijndaelManaged.CreateEncryptor()
               .TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        }

        /// <summary>
        /// Input that was not made with the same key, or whose length is not a multiple of 16,
        /// fails the padding check and throws CryptographicException.
        /// </summary>
        private static byte[] Decrypt(byte[] encryptedData, RijndaelManaged rijndaelManaged)
        {
            return rijndaelManaged.CreateDecryptor()
                .TransformFinalBlock(encryptedData, 0, encryptedData.Length);
        }

        public static byte[] Encrypt(byte[] input)
        {
            return Encrypt(input, GetRijndaelManaged(APIKey.Key));
        }

        public static byte[] Decrypt(byte[] input)
        {
            return Decrypt(input, GetRijndaelManaged(APIKey.Key));
        }
    }
}
