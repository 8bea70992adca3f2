/*
 * Turns a string into Base64 text after appending a salt, and turns such text back by stripping
 * that many trailing characters. Encrypt and Decrypt both use Encoding.Default, so text must be
 * decoded with the same system code page it was encoded with. The one-argument Decrypt relies on
 * the current SaltLength, so changing it between the two calls cuts off the wrong number of
 * characters.
 */
using System;
using System.Text;

namespace Light.Utility.Security
{
    /// <summary>
    /// 对字符串base64编码
    /// </summary>
    public class Base64StringCryptor
    {
        /// <summary>
        /// Salt长度
        /// </summary>
        public static int SaltLength = 4;

        /// <summary>
        /// 对字符串进行编码,拼上一个随机盐值
        /// </summary>
        /// <param name="plainStr">源字符</param>
        /// <returns></returns>
        public static string Encrypt(string plainStr)
        {
            Random r = new Random();
            // Random.Next excludes its upper bound, so with a length of 4 the salt is between 1000
            // and 9998, always exactly SaltLength digits, which is what the one-argument Decrypt
            // strips.
            string salt = r.Next((int)Math.Pow(10, SaltLength - 1), (int)Math.Pow(10, SaltLength) - 1).ToString();
            return Encrypt(plainStr, salt);
        }

        /// <summary>
        /// 对字符串进行编码,使用设置盐值
        /// </summary>
        /// <param name="plainStr">源字符</param>
        /// <param name="salt">盐值</param>
        /// <returns></returns>
        public static string Encrypt(string plainStr, string salt)
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(plainStr + salt));
        }

        /// <summary>
        /// 对密文进行解码,去掉盐值
        /// </summary>
        /// <param name="cipherStr">加密后的字符串</param>
        /// <returns></returns>
        public static string Decrypt(string cipherStr)
        {
            string decryptStr = Encoding.Default.GetString(Convert.FromBase64String(cipherStr));
            // A decoded string no longer than the salt is returned whole instead of being cut.
            if (decryptStr.Length > SaltLength)
                return decryptStr.Substring(0,decryptStr.Length-SaltLength);
            return decryptStr;
        }

        /// <summary>
        /// 对密文进行解码,去掉盐值
        /// </summary>
        /// <param name="cipherStr">加密后的字符串</param>
        /// <param name="salt">盐值</param>
        /// <returns></returns>
        public static string Decrypt(string cipherStr, string salt)
        {
            string decryptStr = Encoding.Default.GetString(Convert.FromBase64String(cipherStr));
            // Only the salt's length is used; its content is not compared with the stripped
            // characters.
            if (decryptStr.Length > salt.Length)
                return decryptStr.Substring(0, decryptStr.Length - salt.Length);
            return decryptStr;
        }
    }
}
