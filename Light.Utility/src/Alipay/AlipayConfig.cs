/*
 * Holds process-wide Alipay settings in static fields. Partner and Key start empty and can be
 * replaced at run time, and every caller sees the change. The character set (utf-8) and the MD5
 * signature type are fixed and read-only.
 */
namespace Light.Utility.Alipay
{
    public class AlipayConfig
    {
        private static string partner = "";                     //合作身份者ID
        private static string key = "";                    //安全检验码
        private static string input_charset = "utf-8";                 //字符编码格式 目前支持 gbk 或 utf-8
        private static string sign_type = "MD5";                   //签名方式 不需修改

        public static string Partner
        {
            get { return partner; }
            set { partner = value; }
        }

        public static string Key
        {
            get { return key; }
            set { key = value; }
        }

        public static string Input_charset
        {
            get { return input_charset; }
        }

        public static string Sign_type
        {
            get { return sign_type; }
        }
    }
}
