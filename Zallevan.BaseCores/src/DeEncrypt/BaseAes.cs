/*
 * Encrypts and decrypts strings with AES and Base64. BaseAes hashes a per-call key with SHA-256
 * and writes a fresh random IV in front of the ciphertext, and its Decrypt reads that layout back.
 * AesHelper only encrypts, with a fixed key and IV.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Zallevan.BaseCores.DeEncrypt
{
    /// <summary>
    /// AES加解密（密钥取SHA256(key)，随机IV置于密文前，Base64输出）
    /// </summary>
    public static class BaseAes
    {
        public static string Encrypt(string text, string key)
        {
            if (text == null) return null;
            using (Aes aes = Aes.Create())
            {
                // SHA-256 always yields 32 bytes, so a key of any length becomes an AES-256 key; a
                // null key is hashed as an empty string.
                aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                // The output is the 16-byte IV followed by the ciphertext. With the default PKCS7
                // padding, 5 plaintext bytes pad to 16, giving 32 bytes in total and 44 Base64
                // characters.
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        /// <summary>
        /// 解密，密钥错误或密文无效时返回空字符串
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(text);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
                    // The first 16 bytes are the IV that Encrypt wrote. Input shorter than that
                    // fails here or on the next line and falls into the catch.
                    aes.IV = data.Take(16).ToArray();
                    byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
                    // The strict decoder throws on invalid UTF-8, so decrypted bytes that are not
                    // valid text also end as "".
                    string result = new UTF8Encoding(false, true).GetString(plain);
                    return result;
                }
            }
            catch
            {
                // Null input, bad Base64, a wrong key and bad padding all end here with "".
                // Encrypt, by contrast, returns null for null text.
                return "";
            }
        }
    }

    /// <summary>
    /// 登录/初始化密码的AES加密（固定密钥及IV，相同明文得到相同密文，供服务端比对）
    /// </summary>
    public static class AesHelper
    {
        /// <summary>
        /// In UTF-8, key must stay exactly 32 bytes and iv 16 bytes, the sizes AES-256 and its
        /// block require; otherwise CreateEncryptor throws.
        /// </summary>
        private static readonly byte[] key = Encoding.UTF8.GetBytes("Zallevan#AesHelper#Key#256bits!!");
        private static readonly byte[] iv = Encoding.UTF8.GetBytes("Zallevan#IV#128b");

        public static string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
                // key and iv are passed straight to CreateEncryptor, so the random key of the Aes
                // instance goes unused. Null text encrypts like empty text, which yields one
                // 16-byte padding block.
                return Convert.ToBase64String(aes.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
