/*
 * Encrypts and decrypts UTF-8 text with AES-GCM, using a 256-bit key made by hashing the key
 * string with SHA-256. The output is one buffer laid out as a 12-byte nonce, a 16-byte tag, then
 * ciphertext the same length as the plaintext, all Base64-encoded. Decrypt slices the buffer at
 * the same offsets, so both methods depend on these two sizes matching.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TorviTroCommon.Common.Encryption
{
    /// <summary>
    /// 文本加解密：AES-GCM，密钥取key的SHA256，结果为Base64(随机数+校验标签+密文)
    /// </summary>
    public static class EncryptionUtil
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        public static string Encrypt(string text, string key)
        {
            var plain = Encoding.UTF8.GetBytes(text);
            // For example, 5 bytes of plaintext give 12 + 16 + 5 = 33 bytes, which become 44
            // Base64 characters.
            var data = new byte[NonceSize + TagSize + plain.Length];
            var nonce = new Span<byte>(data, 0, NonceSize);
            // A fresh random nonce is used on each call, so encrypting the same text twice gives
            // different output.
            RandomNumberGenerator.Fill(nonce);
            using (var aes = new AesGcm(SHA256.HashData(Encoding.UTF8.GetBytes(key)), TagSize))
            {
                aes.Encrypt(nonce, plain, new Span<byte>(data, NonceSize + TagSize, plain.Length),
                    new Span<byte>(data, NonceSize, TagSize));
            }
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// 解密，密钥不对或数据被改动时抛出CryptographicException
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            var data = Convert.FromBase64String(text);
            // Input shorter than 28 bytes gives a negative array length here and throws.
            var plain = new byte[data.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(SHA256.HashData(Encoding.UTF8.GetBytes(key)), TagSize))
            {
                aes.Decrypt(new ReadOnlySpan<byte>(data, 0, NonceSize), new ReadOnlySpan<byte>(data, NonceSize + TagSize, plain.Length),
                    new ReadOnlySpan<byte>(data, NonceSize, TagSize), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }
    }
}
