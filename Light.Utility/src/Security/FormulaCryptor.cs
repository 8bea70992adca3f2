/*
 * Scales a decimal by a key-derived factor and back. The factor is 0.3141592653 plus the numeric
 * key divided by ten to the power of the key's character count. For example, key "25" gives a
 * factor of 0.5641592653, so 100 encrypts to 56.41592653 and decrypts back to 100.
 */
using System;

namespace Light.Utility.Security {
    public class FormulaCryptor {
        ///加密算法
        public static Decimal Encrypt(Decimal x, String strKey) {
            int keyLength = strKey.Length;                  //得到密钥的长度
            // The key must parse as a double; otherwise Double.Parse throws FormatException.
            double iKey = Double.Parse(strKey);                //转为double，为了下边计算进度
            double pow = Math.Pow(10, keyLength);          //计算转换进度用，乘这个变成int计算，计算结束后再除回来（具体参考下公式）
            double y = Math.Round((double)x * (0.3141592653 + iKey / pow), 10);
            return (Decimal)y;
        }

        ///解密算法
        public static Decimal Decrypt(Decimal cipher, String strKey) {
            double dCipher = Double.Parse(cipher.ToString());
            int keyLength = strKey.Length;                  //得到密钥的长度
            double iKey = Double.Parse(strKey);                //转为double，为了下边计算进度
            double pow = Math.Pow(10, keyLength);          //计算转换进度用，乘这个变成int计算，计算结束后再除回来（具体参考下公式）
            double x = Math.Round(dCipher / (0.3141592653 + iKey / pow), 15);     //计算出明文，为了计算进度方便，所以强制四舍五入15个小数
            return (Decimal)x;
        }
    }
}
