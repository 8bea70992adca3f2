/*
 * Maps currency codes to cultures and uses those cultures to format and parse amounts and dates,
 * and spells yuan amounts in Chinese financial numerals. The static constructor fills a fixed code
 * table and then picks CURRENCY_DEFAULT, the first code whose culture id matches the current
 * culture. Every one-argument or value-only overload passes that default to the currency overload.
 * The currency overload goes through GetCultureInfo, so unknown codes fall back to the current
 * culture and codes stored with id 0 get the invariant culture. Nullable overloads return an empty
 * string for null instead of formatting.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Light.Utility
{
    /// <summary>
    /// 本地化信息处理类
    /// </summary>
    public class Localize
    {
        /// <summary>
        /// 本地化货币类型
        /// </summary>
        private struct CPair
        {
            /// <summary>
            /// Culture id passed to new CultureInfo in GetCultureInfo; 0 stands for "no culture"
            /// and yields the invariant culture there.
            /// </summary>
            public int Cid;
            /// <summary>
            /// Display name returned by GetCurrencyName for codes found in the table.
            /// </summary>
            public string CurrencyName;

            public CPair(int cid, string currencyName)
            {
                Cid = cid;
                CurrencyName = currencyName;
            }
        }

        /// <summary>
        /// 本地货币常数表
        /// </summary>
        private static Dictionary<string, CPair> _currencyTable = null;

        /// <summary>
        /// Digit-to-character table for 0 to 9 used by ToUpperNumber.
        /// </summary>
        private static Dictionary<int, string> _upperNumberTable = null;
        /// <summary>
        /// 默认货币
        /// </summary>
        public static readonly string CURRENCY_DEFAULT = "CNY";

        /// <summary>
        /// 初始化货币常数表
        /// </summary>
        static Localize()
        {
            if (_currencyTable == null)
            {
                lock (typeof(Localize))
                {
                    if (_currencyTable == null)
                    {
                        // The initial capacity of 50 matches the number of entries added below.
                        // Add throws on a repeated key, so each code may appear only once.
                        _currencyTable = new Dictionary<string, CPair>(50);
                        _currencyTable.Add("CNY", new CPair(0x804, "人民币"));
                        _currencyTable.Add("GBP", new CPair(0x809, "英镑"));
                        _currencyTable.Add("HKD", new CPair(0xc04, "港币"));
                        _currencyTable.Add("USD", new CPair(0x409, "美元"));
                        _currencyTable.Add("CHF", new CPair(0x100c, "瑞士法郎"));
                        _currencyTable.Add("DEM", new CPair(0x407, "德国马克"));
                        _currencyTable.Add("FRF", new CPair(0x40c, "法国法郎"));
                        _currencyTable.Add("SGD", new CPair(0x1004, "新加坡元"));
                        _currencyTable.Add("BEF", new CPair(0x80c, "比利时法郎"));
                        _currencyTable.Add("NLG", new CPair(0x413, "荷兰盾"));
                        _currencyTable.Add("SEK", new CPair(0x41d, "瑞典克郎"));
                        _currencyTable.Add("DKK", new CPair(0x406, "丹麦克郎"));
                        _currencyTable.Add("NOK", new CPair(0x414, "挪威克郎"));
                        _currencyTable.Add("ATS", new CPair(0xc07, "奥地利先令"));
                        _currencyTable.Add("ITL", new CPair(0x410, "意大利里拉"));
                        _currencyTable.Add("JPY", new CPair(0x411, "日元"));
                        _currencyTable.Add("CAD", new CPair(0x1009, "加元"));
                        _currencyTable.Add("AUD", new CPair(0xc09, "澳元"));
                        _currencyTable.Add("TZS", new CPair(0, "坦桑尼亚先令"));
                        _currencyTable.Add("ESP", new CPair(0xc0a, "西班牙比塞塔"));
                        _currencyTable.Add("MYR", new CPair(0x43e, "马来西亚林吉特"));
                        _currencyTable.Add("XEL", new CPair(0x407, "欧洲货币单位"));
                        _currencyTable.Add("LKR", new CPair(0, "斯里兰卡卢比"));
                        _currencyTable.Add("DZD", new CPair(0x1401, "阿尔及利亚第纳尔"));
                        _currencyTable.Add("FIM", new CPair(0x40b, "芬兰马克"));
                        _currencyTable.Add("GHC", new CPair(0, "加纳塞地"));
                        _currencyTable.Add("IQD", new CPair(0x801, "伊拉克地那尔"));
                        _currencyTable.Add("MLF", new CPair(0, "马里法郎"));
                        _currencyTable.Add("MAD", new CPair(0x1801, "摩洛哥地拉姆"));
                        _currencyTable.Add("SLL", new CPair(0, "塞拉利昂"));
                        _currencyTable.Add("IRR", new CPair(0x429, "伊朗里亚尔"));
                        _currencyTable.Add("NPR", new CPair(0, "尼泊尔卢比"));
                        _currencyTable.Add("ALL", new CPair(0x41c, "阿尔巴尼亚列克"));
                        _currencyTable.Add("ROL", new CPair(0x418, "罗马尼亚列依"));
                        _currencyTable.Add("KPW", new CPair(0x412, "朝鲜币"));
                        _currencyTable.Add("VND", new CPair(0x42a, "越南盾"));
                        _currencyTable.Add("UUP", new CPair(0x40e, "匈牙利福林"));
                        _currencyTable.Add("BGL", new CPair(0x402, "保加利亚列瓦"));
                        _currencyTable.Add("CSK", new CPair(0x405, "捷克克郎"));
                        _currencyTable.Add("PLZ", new CPair(0x415, "波兰兹罗提"));
                        _currencyTable.Add("BUR", new CPair(0x419, "俄罗斯卢布"));
                        _currencyTable.Add("FUG", new CPair(0x450, "蒙古图格里克"));
                        _currencyTable.Add("ZMR", new CPair(0, "赞比亚克瓦查"));
                        _currencyTable.Add("MOP", new CPair(0x1404, "澳门币"));
                        _currencyTable.Add("PHP", new CPair(0x3409, "菲律宾比索"));
                        _currencyTable.Add("BUK", new CPair(0, "缅甸币"));
                        _currencyTable.Add("THB", new CPair(0x41e, "泰币"));
                        _currencyTable.Add("INR", new CPair(0x44f, "印度罗比"));
                        _currencyTable.Add("MTP", new CPair(0, "马尔他镑"));
                        _currencyTable.Add("NZD", new CPair(0x1409, "新西兰元"));
                    }
                    if (_upperNumberTable == null)
                    {
                        _upperNumberTable = new Dictionary<int, string>();
                        _upperNumberTable.Add(0, "零");
                        _upperNumberTable.Add(1, "一");
                        _upperNumberTable.Add(2, "两");
                        _upperNumberTable.Add(3, "三");
                        _upperNumberTable.Add(4, "四");
                        _upperNumberTable.Add(5, "五");
                        _upperNumberTable.Add(6, "六");
                        _upperNumberTable.Add(7, "七");
                        _upperNumberTable.Add(8, "八");
                        _upperNumberTable.Add(9, "九");
                    }
                }
            }
            // The default is chosen once, from the culture current when the type is first used.
            // Several codes share an id (the same id appears for DEM and XEL), so the first match
            // in dictionary enumeration order wins. If nothing matches, the value stays "CNY".
            int cid = CultureInfo.CurrentCulture.LCID;
            foreach (string key in _currencyTable.Keys)
            {
                CPair cpair = _currencyTable[key];
                if (cpair.Cid == cid)
                {
                    CURRENCY_DEFAULT = key;
                    break;
                }
            }
        }

        /// <summary>
        /// 获取当前操作系统绑定的区域信息
        /// </summary>
        /// <returns></returns>
        public static CultureInfo GetCultureInfo()
        {
            return GetCultureInfo(null);
        }
        public static string ToUpperNumber(int number)
        {
            // Any number outside 0 to 9 (negative, 10 or more) has no entry, so the result is an
            // empty string instead of an exception.
            if (_upperNumberTable.ContainsKey(number))
                return _upperNumberTable[number];
            return "";
        }

        /// <summary>
        /// 根据指定的货币类型获取本地化区域信息
        /// </summary>
        /// <param name="currency">货币类型</param>
        /// <returns></returns>
        public static CultureInfo GetCultureInfo(string currency)
        {
            // Null or empty means the default currency. Keys are stored in upper case, so input
            // like "usd" is upper-cased with the current culture before the lookup.
            if(string.IsNullOrEmpty(currency))
            {
                currency = CURRENCY_DEFAULT;
            }
            currency = currency.ToUpper();
            int cid =0;
            if (_currencyTable.ContainsKey(currency))
            {
                cid = _currencyTable[currency].Cid;
            }
            else
            {
                // An unknown code does not fail: it formats with the current thread culture, so
                // "XYZ" behaves like the local culture.
                cid = CultureInfo.CurrentCulture.LCID;
            }
            // Currencies without a culture id (0) get the invariant culture.
            return cid == 0 ? CultureInfo.InvariantCulture : new CultureInfo(cid); 
        }

        /// <summary>
        /// 获取指定的货币种类的本地货币文化
        /// </summary>
        /// <param name="currency"></param>
        /// <returns></returns>
        public static string GetCurrencyName(string currency)
        {
            if (string.IsNullOrEmpty(currency))
            {
                currency = CURRENCY_DEFAULT;
            }
            // Lookup is case-insensitive for table codes. An unknown code comes back upper-cased
            // as its own name, for example "xyz" gives "XYZ".
            currency = currency.ToUpper();
            if(_currencyTable.ContainsKey(currency))
            {
                return _currencyTable[currency].CurrencyName;
            }
            else
            {
                CultureInfo ci = GetCultureInfo(currency);
                return currency.ToUpper(ci);
            }
        }


        /// <summary>
        /// 获取默认时间格式信息
        /// </summary>
        /// <returns></returns>
        public static DateTimeFormatInfo GetDateTimeFormatInfo()
        {
            return GetDateTimeFormatInfo(CURRENCY_DEFAULT);
        }

        /// <summary>
        /// 根据指定的货币类型获取时间格式信息
        /// </summary>
        /// <param name="currency">货币类型</param>
        /// <returns></returns>
        public static DateTimeFormatInfo GetDateTimeFormatInfo(string currency)
        {
            // The currency argument only chooses the culture; the default overload above passes
            // CURRENCY_DEFAULT.
            CultureInfo culture = GetCultureInfo(currency);
            if (culture != null)
            {
                return culture.DateTimeFormat;
            }
            return DateTimeFormatInfo.InvariantInfo;
        }

        /// <summary>
        /// 获取默认数字格式信息
        /// </summary>
        /// <returns></returns>
        public static NumberFormatInfo GetNumberFormatInfo()
        {
            return GetNumberFormatInfo(CURRENCY_DEFAULT);
        }

        /// <summary>
        /// 根据指定的货币类型获取数字格式信息
        /// </summary>
        /// <param name="currency">货币类型</param>
        /// <returns></returns>
        public static NumberFormatInfo GetNumberFormatInfo(string currency)
        {
            CultureInfo culture = GetCultureInfo(currency);
            if (culture != null)
            {
                return culture.NumberFormat;
            }
            return NumberFormatInfo.InvariantInfo;
        }

        /// <summary>
        /// 将本地字符串解析为数值
        /// </summary>
        /// <param name="text">目标字符串</param>
        /// <returns>解析后的数值</returns>
        public static decimal ParseCurrencyString(string text)
        {
            return ParseCurrencyString(CURRENCY_DEFAULT, text);
        }

        /// <summary>
        /// 将本地字符串解析为数值
        /// </summary>
        /// <param name="currency">货币类型</param>
        /// <param name="text">目标字符串</param>
        /// <returns>解析后的数值</returns>
        public static decimal ParseCurrencyString(string currency, string text)
        {
            // Only a leading sign, decimal point, thousands separators and the culture's currency
            // symbol are allowed. Surrounding white space, exponents and trailing signs are
            // rejected by decimal.Parse with a FormatException, and null text raises
            // ArgumentNullException.
            return decimal.Parse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | 
                NumberStyles.AllowCurrencySymbol, GetNumberFormatInfo(currency));
        }

        /// <summary>
        /// 转换为人民币的数字表达
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ToChineseCurrency(decimal number)
        {
            // big holds the digit characters and small the unit characters ordered from 分 upward:
            // index 0 and 1 are the fraction units, 2 is 元, and 3 to 14 are the place units up to
            // 兆.
            string[] big = new string[10] { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };
            string[] small = new string[15] { "分", "角", "元", "拾", "佰", "仟", "万", "拾", "佰", "仟", "亿", "拾", "佰", "仟", "兆" };
            // Round the 'number' to 2 digits after the decimal point.
            number = Decimal.Round(number, 2);
            // Makes 'number' always positive.
            number = Math.Abs(number);
            // Return "零元" if 'number' equal zero.
            if (number == 0)
            {
                // Also reached by amounts below 0.005 that round to zero.
                return "零元";
            }
            // The string of the decimal number.
            string snum = number.ToString("F2", CultureInfo.InvariantCulture);
            string integer = string.Empty;
            string fractional = string.Empty;
            // The position of the decimal point in the string.
            int place = snum.IndexOf(".");
            // Extract the integer part and the fractional part of the number from 'snum'.
            integer = snum.Substring(0, place);
            // The pre-increment moves past the '.', so "1005.30" splits into "1005" and "30".
            fractional = snum.Substring(++place);
            // Translate the integer part to the capital number.
            StringBuilder sb = new StringBuilder();
            int length = integer.Length;
            // Digits are read from the right and each i-th digit is paired with small[i + 1], so
            // the units digit gets 元. The unit array ends at index 14, so integer parts longer
            // than 13 digits raise IndexOutOfRangeException. For 1005 this builds 壹仟零佰零拾伍元.
            for (int i = 1; i <= length; i++)
            {
                string temp = integer.Substring(length - i, 1);
                sb.Insert(0, big[int.Parse(temp)] + small[i + 1]);
            }
            // Deal with integral blank unit.
            sb.Replace("零拾", "零");
            sb.Replace("零佰", "零");
            sb.Replace("零仟", "零");
            sb.Replace("零元", "元");
            // Replace works on non-overlapping pairs, so a run of three 零 only shrinks to two per
            // call; the loop repeats until no pair is left.
            do
            {
                sb.Replace("零零", "零");
            }
            while (sb.ToString().IndexOf("零零") != -1);

            // A zero left just before 万 is absorbed into it. For 100000 the text reaches 壹拾零万零元
            // after the first cleanup, becomes 壹拾万零元 here, and 壹拾万元 after the final 零元
            // replacement.
            sb.Replace("拾零万", "拾万");
            sb.Replace("佰零万", "佰万");
            sb.Replace("仟零万", "仟万");

            // When the whole 万 group is zero after 亿, the 万 unit is dropped together with its 零.
            sb.Replace("亿零万", "亿");

            sb.Replace("拾零亿", "拾亿");
            sb.Replace("佰零亿", "佰亿");
            sb.Replace("仟零亿", "仟亿");

            sb.Replace("兆零亿", "兆");

            do
            {
                sb.Replace("零零", "零");
            }
            while (sb.ToString().IndexOf("零零") != -1);

            // Repeated because the 万 and 亿 rewrites can leave a 零 in front of 元 again.
            sb.Replace("零元", "元");

            integer = sb.ToString();
            // A lone 元 means the integer part was 0, as in 0.50. Clearing it keeps the result from
            // starting with 元.
            if (integer == "元")
            {
                integer = string.Empty;
            }
            // Translate the fractional part of the number.
            if (fractional == "00")
            {
                // 'fractional' equal zero.
                if (integer == string.Empty)
                {
                    // The number equal zero.
                    return string.Empty;
                }
                else
                {
                    // Whole amounts end with 整, for example 1005.00 becomes 壹仟零伍元整.
                    return sb.Append("整").ToString();
                }
            }
            // 'fractional' not equal zero.
            sb = new StringBuilder();
            // Translate the number after the decimal point.
            length = fractional.Length;
            // fractional always has two characters; i = 1 reads the hundredths digit with 分 and i
            // = 2 reads the tenths digit with 角.
            for (int i = 1; i <= 2; i++)
            {
                string temp = fractional.Substring(length - i, 1);
                sb.Insert(0, big[int.Parse(temp)] + small[i - 1]);
            }
            // Deal with fractional blank unit.
            if (integer == string.Empty)
            {
                // Without an integer part a leading 零角 is dropped entirely, so 0.05 becomes 伍分 and
                // 0.50 becomes 伍角.
                sb.Replace("零角", string.Empty);
            }
            else
            {
                // With an integer part the zero tenths digit keeps a 零 between 元 and 分, so 1.05
                // becomes 壹元零伍分.
                sb.Replace("零角", "零");
            }
            // A zero hundredths digit disappears, so 1005.30 ends as 壹仟零伍元叁角.
            sb.Replace("零分", string.Empty);
            sb.Insert(0, integer);
            return sb.ToString();
        }

        /// <summary>
        /// 转换为人民币的数字表达
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ToChineseCurrency(decimal? number)
        {
            if (number != null)
            {
                return ToChineseCurrency(number.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将数据转换为本地货币表达（带货币单位）
        /// </summary>
        /// <param name="value">目标值</param>
        /// <returns></returns>
        public static string ToCurrencyString(decimal value)
        {
            return ToCurrencyString(CURRENCY_DEFAULT, value);
        }

        /// <summary>
        /// 将数据转换为本地货币表达（带货币单位）
        /// </summary>
        /// <param name="value">目标值</param>
        /// <returns></returns>
        public static string ToCurrencyString(decimal? value)
        {
            if (value != null)
            {
                return ToCurrencyString(value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将数据转换为本地货币表达（带货币单位）
        /// </summary>
        /// <param name="currency">货币类型</param>
        /// <param name="value">目标值</param>
        /// <returns></returns>
        public static string ToCurrencyString(string currency, decimal value)
        {
            NumberFormatInfo numFmtInfo = GetNumberFormatInfo(currency);
            // "c" applies the chosen culture's currency symbol, pattern and decimal digits. The
            // invariant culture, used for codes stored with id 0, prints its generic currency
            // sign.
            return value.ToString("c", numFmtInfo);
        }

        /// <summary>
        /// 将数据转换为本地货币表达（带货币单位）
        /// </summary>
        /// <param name="currency">货币类型</param>
        /// <param name="value">目标值</param>
        /// <returns></returns>
        public static string ToCurrencyString(string currency, decimal? value)
        {
            if (value != null)
            {
                return ToCurrencyString(currency, value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为本地日期表达
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToDateTimeString(DateTime value)
        {
            return ToDateTimeString(CURRENCY_DEFAULT, value);
        }

        /// <summary>
        /// 将日期转换为本地日期表达
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToDateTimeString(DateTime? value)
        {
            if (value != null)
            {
                return ToDateTimeString(value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为指定货币类型的本地日期表达
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToDateTimeString(string currency, DateTime? value)
        {
            if (value != null)
            {
                return ToDateTimeString(currency, value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为指定货币类型的本地日期表达
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToDateTimeString(string currency, DateTime value)
        {
            DateTimeFormatInfo dtFmtInfo = GetDateTimeFormatInfo(currency);
            // "f" is the culture's long date with short time.
            return value.ToString("f", dtFmtInfo);
        }

        /// <summary>
        /// 将日期转换为月日
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToMonthDayString(DateTime? value)
        {
            if (value != null)
            {
                return ToMonthDayString(value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为月日
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToMonthDayString(DateTime value)
        {
            return ToMonthDayString(CURRENCY_DEFAULT, value);
        }

        /// <summary>
        /// 将日期转换为月日
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToMonthDayString(string currency, DateTime value)
        {
            DateTimeFormatInfo dtFmtInfo = GetDateTimeFormatInfo(currency);
            // "M" gives the culture's month-and-day pattern.
            return value.ToString("M", dtFmtInfo);
        }

        /// <summary>
        /// 将日期转换为月日
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToMonthDayString(string currency, DateTime? value)
        {
            if (value != null)
            {
                return ToMonthDayString(currency, value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为年月日
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearMonthDayString(DateTime? value)
        {
            if (value != null)
            {
                return ToYearMonthDayString(value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为年月日
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearMonthDayString(DateTime value)
        {
            return ToYearMonthDayString(CURRENCY_DEFAULT, value);
        }

        /// <summary>
        /// 将日期转换为年月日
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearMonthDayString(string currency, DateTime value)
        {
            DateTimeFormatInfo dtFmtInfo = GetDateTimeFormatInfo(currency);
            // "D" gives the culture's long date pattern.
            return value.ToString("D", dtFmtInfo);
        }

        /// <summary>
        /// 将日期转换为年月日
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearMonthDayString(string currency, DateTime? value)
        {
            if (value != null)
            {
                return ToYearMonthDayString(currency, value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为年月
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearMonthString(DateTime? value)
        {
            if (value != null)
            {
                return ToYearMonthString(value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为年月
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearMonthString(DateTime value)
        {
            return ToYearMonthString(CURRENCY_DEFAULT,value);
        }

        /// <summary>
        /// 将日期转换为年月
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearMonthString(string currency, DateTime? value)
        {
            if (value != null)
            {
                return ToYearMonthString(currency, value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为年月
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearMonthString(string currency, DateTime value)
        {
            DateTimeFormatInfo dtFmtInfo = GetDateTimeFormatInfo(currency);
            // "Y" gives the culture's year-and-month pattern.
            return value.ToString("Y", dtFmtInfo);
        }

        /// <summary>
        /// 将日期转换为年
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearString(DateTime value)
        {
            return ToYearString(CURRENCY_DEFAULT,value);
        }

        /// <summary>
        /// 将日期转换为年
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearString(DateTime? value)
        {
            if (value != null)
            {
                return ToYearString(value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为年
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearString(string currency, DateTime? value)
        {
            if (value != null)
            {
                return ToYearString(currency, value.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// 将日期转换为年
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYearString(string currency, DateTime value)
        {
            DateTimeFormatInfo dtFmtInfo = GetDateTimeFormatInfo(currency);
            // "yyyy" is a custom pattern, so it always prints the four-digit year in the chosen
            // culture's calendar.
            return value.ToString("yyyy", dtFmtInfo);
        }
    }
}
