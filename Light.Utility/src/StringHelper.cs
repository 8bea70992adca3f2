using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Xml;



namespace Light.Utility
{

    public static class StringHelper
    {
        #region Amead 根据要求解析大小写字段之间是不是添加空格
        /// <summary>
        /// 解析首字母大写的字符串，将其分割
        /// </summary>
        /// <param name="s">首字母大写的字符串(可以是类名、Field等)</param>
        /// <param name="sp">需要添加的分格符</param>
        /// <returns></returns>
        public static string Amead(string s, char sp)
        {
            // Text of length 0 or 1 is returned unchanged.
            if (string.IsNullOrEmpty(s) || s.Length <= 1)
            {
                return s;
            }

            StringBuilder sb = new StringBuilder();
            bool isSp = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                // Only a capital after the first character triggers a separator, and only once per
                // run of capitals: "FirstName" with ' ' gives "First Name", while "MyHTTPName"
                // gives "My HTTPName".
                if (i > 0 && char.IsUpper(c))
                {
                    if (!isSp)
                    {
                        sb.Append(sp);
                        isSp = true;
                    }
                }
                else
                {
                    // Any lower-case or non-letter character resets the flag, so the next capital
                    // again gets a separator.
                    isSp = false;
                }
                sb.Append(c);
            }

            return sb.ToString();
        }
        #endregion
        #region Count 查指定字符出现的次数
        /// <summary>
        /// 统计一个字符串在另一个字符串中出现的次数
        /// </summary>
        /// <param name="s1">进行统计查找的字符串</param>
        /// <param name="s2">需要匹配的字符串</param>
        /// <returns></returns> 
        public static Int32 Count(string s1, string s2)
        {
            Int32 count = 0;
            // Null or empty input on either side counts 0.
            if (!string.IsNullOrEmpty(s1) && !string.IsNullOrEmpty(s2))
            {
                int pos = -1;
                while (true)
                {
                    // The search restarts one past the last match, so overlapping matches count:
                    // "aa" in "aaa" gives 2.
                    pos = s1.IndexOf(s2, pos + 1);
                    if (pos != -1)
                    {
                        count++;
                    }
                    // Stops when no match remains or when the last match starts at the final
                    // character.
                    if (pos == -1 || (pos + 1) >= s1.Length)
                    {
                        break;
                    }
                }
            }
            return count;
        }
        #endregion

        #region FromBase64 反序列化
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static object FromBase64(String data)
        {
            if (!String.IsNullOrEmpty(data))
            {
                // Null or empty text gives null. Otherwise the decoded bytes go to
                // Serializer.Deserialize, and invalid Base64 makes Convert.FromBase64String throw
                // FormatException.
                return Serializer.Deserialize(Convert.FromBase64String(data));
            }
            return null;
        }
        #endregion

        #region ToBase64 序列化
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static String ToBase64(object obj)
        {
            if (obj != null)
            {
                byte[] buffer = Serializer.Serialize(obj);
                // Null when obj is null or when Serializer.Serialize returns no bytes.
                if (buffer != null && buffer.Length > 0)
                {
                    return Convert.ToBase64String(buffer);
                }
            }
            return null;
        }
        #endregion

        #region IsDateTime 检测是否是时间格式
        /// <summary>
        /// 检测是否是时间格式
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsDateTime(this object value)
        {
            // Texts shorter than 6 characters are rejected before parsing, so a short date such as
            // "1/2/3" is false.
            if(value==null||string.IsNullOrEmpty(value.ToString())||value.ToString().Length<6)
            {
                return false;
            }
            DateTime timeValue;
            string timeString = value.ToString().Trim();
            if (timeString.Length == 0)
            {
                return false;
            }
            
            // DateTime.TryParse uses the current culture, so the same text may pass under one
            // culture and fail under another.
            return DateTime.TryParse(timeString,out timeValue);
        }
        #endregion

        #region IsEmailAddress 检测是否是Email地址格式
        /// <summary>
        /// 检测是否是Email地址格式
        /// </summary>
        /// <param name="address">文本</param>
        /// <returns></returns>
        public static Boolean IsEmailAddress(object address)
        {
            if (address == null)
            {
                return false;
            }
            // The pattern is anchored at both ends, so the whole text must be an address.
            string sRegExp = @"^\w+((-\w+)|(\.\w+))*\@[A-Za-z0-9]+((\.|-)[A-Za-z0-9]+)*\.[A-Za-z0-9]+$";
            // The address must start with word characters, may use '-' or '.' between parts before
            // '@', and needs at least one dot in the domain after '@'.
            Regex regex = new Regex(sRegExp);
            return regex.Match(address.ToString()).Success;
        }
        #endregion

        #region IsMobileNumber 检测是否是正确的手机号码格式
        /// <summary>
        /// 是否是正确的手机号码格式
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static Boolean IsMobileNumber(object number)
        {
            if (number == null)
            {
                return false;
            }

            // Anchored: an optional leading 0, then 1, then 3, 5 or 8, then exactly nine digits,
            // so the digits after the optional 0 number eleven.
            string sRegExp = @"(^0?[1][358][0-9]{9}$)";
            Regex regex = new Regex(sRegExp);
            return regex.Match(number.ToString()).Success;
        }
        #endregion

        #region IsNumeric 检测是否有效数字
        /// <summary>
        /// 检测是否有效数字
        /// </summary>
        /// <param name="c">文本返回</param>
        /// <returns></returns>
        public static Boolean IsNumeric(char c)
        {
            // Char.IsDigit also accepts decimal digits of other scripts, not only '0' to '9'.
            return Char.IsDigit(c);
        }
        /// <summary>
        /// 检测是否有效数字,类似(1	234	 567 890 -.,)
        /// </summary>
        /// <param name="value">文本返回</param>
        /// <returns></returns>
        public static Boolean IsNumeric(object value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return false;
            }
            // Leading signs are stripped before checking, and a text made only of signs fails.
            string numString = value.ToString().Trim().TrimStart('+', '-');
            if (numString.Length == 0)
            {
                return false;
            }
            bool hasPoint = false;
            for (int i = 0; i < numString.Length; i++)
            {
                char c = numString[i];
                // A comma after the first character is skipped wherever it appears, so "1,2,3"
                // passes. A leading comma falls through to the digit check and fails.
                if ((c != ',') || (i <= 0))
                {
                    if (c == '.')
                    {
                        // A point at the start, or a second point, fails: ".5" and "1.2.3" are
                        // false, while "5." passes.
                        if ((i == 0) || hasPoint)
                        {
                            return false;
                        }
                        hasPoint = true;
                    }
                    else if (!IsNumeric(c))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 检测数字的格式 Light.Utility.StringHelper.IsNumeric(value, System.Globalization.NumberStyles.Integer) 一般使用这个
        /// </summary>
        /// <param name="value">文本返回</param>
        /// <param name="NumberStyle">右表一</param>
        /// <returns></returns>
        public static Boolean IsNumeric(object value, NumberStyles NumberStyle)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return false;
            }
            double num;
            string numString = value.ToString();
            // Parsing runs on the trimmed text with the current culture.
            numString = numString.Trim();
            if (numString.Length == 0)
            {
                return false;
            }
            // The NumberStyles argument decides what is accepted, e.g. NumberStyles.Integer
            // rejects "1.5" while NumberStyles.Float accepts it.
            return double.TryParse(numString, NumberStyle, System.Globalization.CultureInfo.CurrentCulture, out num);
        }
        #endregion

        #region IsURL 检测是否是http方式的网址
        /// <summary>
        /// 检测是否是http方式的网址
        /// </summary>
        /// <param name="url">文本返回</param>
        /// <returns></returns>
        public static bool IsURL(object url)
        {
            if (url == null)
            {
                return false;
            }
            // Not anchored, so any text containing a non-space run, "://" and a further non-space
            // run matches, even with other words around it.
            string sRegExp = @"\b(\S+)://(\S+)(?::(\S+))?\b";
            Regex regex = new Regex(sRegExp);
            return regex.Match(url.ToString()).Success;
        }
        #endregion

        #region Join 连接字符串数组
        /// <summary>
        /// 连接字符串数组
        /// </summary>
        /// <param name="separator">分隔符</param>
        /// <param name="value">待连接的字符串集合</param>
        /// <returns></returns>
        public static string Join(string separator, IList value)
        {
            // A space mark is not punctuation, so values are joined without marks.
            return Join(separator, value, ' ');
        }

        /// <summary>
        /// 连接字符串数组
        /// </summary>
        /// <param name="separator">分隔符</param>
        /// <param name="value">待连接的字符串集合</param>
        /// <param name="valueMark">值标识符(适用于标点符号)</param>
        /// <returns></returns>
        public static string Join(string separator, IList value, char valueMark)
        {
            if (string.IsNullOrEmpty(separator))
            {
                // A null or empty separator throws ArgumentNullException even when value is empty.
                throw new ArgumentNullException("separator");
            }

            if (value == null || value.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder buf = new StringBuilder();
            string s;
            foreach (object o in value)
            {
                // Null items, and items whose text is empty, are skipped and add no separator.
                if (o != null)
                {
                    s = o.ToString();
                    if (s.Length > 0)
                    {
                        if (buf.Length > 0)
                        {
                            buf.Append(separator);
                        }

                        // A punctuation mark wraps every value: ["a", "b"] with "," and '\'' gives
                        // "'a','b'".
                        if (char.IsPunctuation(valueMark))
                        {
                            buf.Append(valueMark);
                        }

                        buf.Append(s);

                        if (char.IsPunctuation(valueMark))
                        {
                            buf.Append(valueMark);
                        }
                    }
                }
            }

            return buf.ToString();
        }
        #endregion

        #region PadRight 对齐字符串左侧
        /// <summary>
        /// 对齐字符串左侧
        /// </summary>
        /// <param name="s">填充目标</param>
        /// <param name="totalWidth">总长度</param>
        /// <param name="paddingChar">对齐字符</param>
        /// <returns></returns>
        public static string PadRight(string s, Int32 totalWidth, char paddingChar)
        {
            if (s == null)
            {
                s = string.Empty;
            }
            // A null string pads as empty. A totalWidth shorter than the text returns it
            // unchanged, and a negative one makes String.PadRight throw.
            return s.PadRight(totalWidth, paddingChar);
        }

        /// <summary>
        /// 计算字符串长度
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Int32 SingleComputeLength(string s)
        {
            Int32 length = 0;
            if (s != null)
            {
                // Counts bytes under Encoding.Default rather than characters, so a character that
                // encodes to two bytes counts as two.
                length = Encoding.Default.GetByteCount(s);
            }
            return length;
        }

        /// <summary>
        /// 对齐字符串左侧 : 适用于单字节字符编码
        /// </summary>
        /// <param name="s">填充目标</param>
        /// <param name="totalWidth">总长度(函数会根据编码对length进行调整)</param>
        /// <param name="paddingChar">对齐字符</param>
        /// <returns></returns>
        public static string SinglePadRight(string s, Int32 totalWidth, char paddingChar)
        {
            if (s == null)
            {
                s = string.Empty;
            }
            Int32 length = SingleComputeLength(s);
            // For example, "ab" with totalWidth 5 appends three padding characters; text already
            // at or past the width comes back unchanged.
            Int32 difference = totalWidth - length;
            if (difference <= 0)
            {
                return s;
            }
            string padding = new string(paddingChar, difference);
            return s + padding;
        }
        #endregion

        #region SingleSubstring 检索指定字符串,适用于单字符编码
        /// <summary>
        /// 检索指定字符串: 适用于单字符编码
        /// </summary>
        /// <param name="s"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string SingleSubstring(string s, Int32 startIndex, Int32 length)
        {
            if (s == null)
            {
                // Null input gives null rather than an empty string.
                return null;
            }
            // startIndex and length count bytes under Encoding.Default, not characters, and length
            // is clipped to the bytes left after startIndex.
            byte[] sourceBuffer = Encoding.Default.GetBytes(s);
            Int32 actualLength = sourceBuffer.Length - startIndex;
            if (actualLength < length)
            {
                length = actualLength;
            }
            byte[] buffer = new byte[length];
            Array.Copy(sourceBuffer, startIndex, buffer, 0, length);

            return Encoding.Default.GetString(buffer);
        }
        #endregion

        #region InsertFormat 按照指定间隔符和分隔符插入字符串
        /// <summary>
        /// 按照指定间隔符和分隔符插入字符串
        /// </summary>
        /// <param name="input">需要插入分隔符的字符串</param>
        /// <param name="interval">间隔符数量</param>
        /// <param name="value">分隔符</param>
        /// <returns></returns>
        public static string InsertFormat(string input, int interval, string value)
        {
            //从前往后插入分隔符，插入一个分隔符后往后移动一个且增加一个长度，为了达到统一增量间隔计算，这里将间隔大小抬升1，然后匹配在加回原来的间隔大小
            for (int i = interval; i < input.Length; i += interval + 1)
                input = input.Insert(i, value);
            // For example, "12345678" with interval 3 and "-" gives "123-456-78": inserts happen
            // at 3 and 7, and 11 is past the end.
            return input;
        }
        #endregion

        #region StringParToDictionary 字符串格式类似 Key=Value&Key=Value&Key=Value 解析到字典中
        /// <summary>
        /// Splits on separ1 into pairs and splits each pair at its first separ2. Keys are trimmed,
        /// and a pair without separ2 maps its key to an empty string, e.g. "a=1&amp;b" with '&amp;'
        /// and '=' gives a → "1" and b → "".
        /// </summary>
        public static Dictionary<string, string> StringParToDictionary(string s, char separ1, char separ2)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(s))
            {
                string[] separPars = s.Split(separ1);
                foreach (string par in separPars)
                {
                    string[] keyValues = par.Split(separ2);
                    if (keyValues.Length != 0)
                    {
                        keyValues[0] = keyValues[0].Trim();
                        if (keyValues[0].Length != 0)
                        {
                            string value = string.Empty;
                            if (keyValues.Length > 1)
                            {
                                // The value is everything after the first separ2, so "a=b=c" gives
                                // key a and value "b=c". A repeated key keeps its last value, and
                                // pairs with a blank key are dropped.
                                value = par.Remove(0, par.IndexOf(separ2) + 1).Trim();
                            }
                            parameters[keyValues[0]] = value;
                        }
                    }
                }
            }
            return parameters;

        }
        #endregion

        #region  ToIntList 按照指定分隔符解析出int类型的值，并写入列表
        /// <summary>
        /// 按照指定分隔符解析出int类型的值，并写入列表
        /// </summary>
        /// <param name="input"></param>
        /// <param name="separ"></param>
        /// <returns></returns>
        public static IList<int> ToIntList(string input, char separ)
        {
            // Returns an empty list for null or empty input. Items that fail either check are left
            // out, e.g. "1,-2,x" with ',' gives 1 and -2.
            List<int> ids = new List<int>();
            if (!string.IsNullOrEmpty(input))
            {
                string[] inputs = input.Split(separ);
                foreach (string temp in inputs)
                {
                    // IsNumeric also accepts ',' and '.', which int.TryParse then rejects, so such
                    // items are skipped.
                    int id;
                    if (IsNumeric(temp) && int.TryParse(temp, out id)) ids.Add(id);//保留正负数
                }
            }
            return ids;
        }
        #endregion

        #region ToDBC 转换成半角
        /// <summary>
        /// 全角转半角
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ToDBC(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            char[] chars = input.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // 12288 maps to an ordinary space. Characters from 65281 to 65374 move down by
                // 65248, e.g. 65281 becomes 33.
                if (chars[i] == (char)12288)
                {
                    chars[i] = ' ';
                    continue;
                }

                if (chars[i] > 65280 && chars[i] < 65375)
                    chars[i] = (char)(chars[i] - 65248);
            }

            return new string(chars);
        }
        #endregion
        #region 获取全角值
        public static string ToSBC(string input)
        {
            //半角转全角： 
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // A space maps to 12288, the reverse of ToDBC.
                if (c[i] == 32)
                {
                    c[i] = (char)12288;
                    continue;
                }
                // Characters 33–126 are shifted onto the full-width block; control characters stay.
                if (c[i] > 32 && c[i] < 127)
                    c[i] = (char)(c[i] + 65248);
            }
            return new string(c);
        }
        #endregion
        #region Truncate 截断字符串
        /// <summary>
        /// 截断字符串
        /// </summary>
        /// <param name="s"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Truncate(string s, Int32 length)
        {
            // Null or empty text comes back as is, a length of 0 or less gives empty, and text
            // that already fits is returned whole.
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            if (length <= 0)
            {
                return string.Empty;
            }
            if (length >= s.Length)
            {
                return s;
            }

            // The text is cut to length characters, then its last three are replaced with "...",
            // so the result is still length long: "abcdefghij" with 6 gives "abc...". A cut text
            // of three characters or fewer gets no ellipsis, e.g. length 3 gives "abc".
            Int32 removeLength = length;
            Int32 removeCount = s.Length - removeLength;
            StringBuilder buffer = new StringBuilder(s);
            buffer = buffer.Remove(removeLength, removeCount);
            if (buffer.Length > 3)
            {
                buffer = buffer.Remove(buffer.Length - 3, 3);
                buffer.Append("...");
            }
            return buffer.ToString();
        }
        #endregion

        #region ToDecimal字符串转换成decimal类型方便分析
        /// <summary>
        /// 字符串转换成decimal类型方便分析
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static decimal ToDecimal(object str)
        {
            // Returns 0 when IsNumeric(object) rejects the text. decimal.Parse then runs under the
            // current culture, so "1,5" can parse to 15 where ',' separates thousands.
            if (str == null || !IsNumeric(str)) return new decimal(0);
            return decimal.Parse(str.ToString());
        }
        #endregion
        #region ToDouble字符串转换成double类型方便分析
        /// <summary>
        /// 字符串转换成double类型方便分析
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ToDouble(object str)
        {
            // Same check as ToDecimal, followed by double.Parse under the current culture.
            if (str == null || !IsNumeric(str)) return 0.0;
            return double.Parse(str.ToString());
        }
        #endregion
        #region ToInt字符串转换成int类型方便分析
        /// <summary>
        /// 字符串转换成int类型方便分析
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int ToInt(object str)
        {
            // Text that is numeric but not an integer, such as "1.5", also returns 0.
            int value;
            if (str == null || !IsNumeric(str) || !int.TryParse(str.ToString(), out value)) return 0;
            return value;
        }
        #endregion
        #region ToString 装换成字符串
        /// <summary>
        /// 装换成字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToString(object str)
        {
            // Null gives an empty string rather than null.
            if (str == null) return string.Empty;
            return str.ToString();
        }
        #endregion
        #region ToDatetime 装换成时间类型
        /// <summary>
        /// 装换成时间类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(this object str)
        {
            // Returns the default DateTime, the same as DateTime.MinValue, when the text fails
            // IsDateTime.
            if (str == null || !IsDateTime(str)) return new DateTime();
            return DateTime.Parse(str.ToString());
        }
        /// <summary>
        /// 根据指定格式解析时间格式
        /// </summary>
        /// <param name="str"></param>
        /// <param name="formatString"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(object str, string formatString)
        {
            if (str == null)
            {
                return new DateTime();
            }
            // The text must match formatString as XmlConvert reads it, and a mismatch throws
            // FormatException; only a null input gives the default DateTime.
            return XmlConvert.ToDateTime(str.ToString(), formatString);
        }
        #endregion
        #region SubDecimalPart 取小数点的指定位数数
        /// <summary>
        /// 取小数点的指定位数数
        /// </summary>
        /// <param name="money"></param>
        /// <param name="index">index为正数则取整数左侧的数，为负数则取小数侧的值</param>
        /// <returns></returns>
        public static string SubDecimalPart(decimal money, int index)
        {
            string valueStr = string.Empty;
            // "F8" with the invariant culture always yields a '.' part with 8 digits.
            string[] moneyStrs = money.ToString("F8", CultureInfo.InvariantCulture).Split('.');

            string intPart = moneyStrs[0];
            string floatPart = moneyStrs[1];

            // index 1 is the units digit and 2 the tens, e.g. 123.45 with 2 gives "2". index -1 is
            // the first decimal, e.g. 123.45 with -1 gives "4".
            if (intPart.Length >= index && index > 0)
            {
                valueStr = intPart.Substring(intPart.Length - index, 1);
            }
            else if (index < 0 && floatPart.Length >= Math.Abs(index))
            {
                valueStr = floatPart.Substring(-1 - index, 1);
            }
            // A zero digit, like a position beyond the number, comes back as an empty string, e.g.
            // 105 with 2 gives "".
            if (valueStr == "0") valueStr = "";
            return valueStr;
        }



        #endregion
        #region 提取html内容中的图片
        /// <summary>
        /// 提取html内容中的图片
        /// </summary>
        /// <param name="htmlContent">待处理的Html文本</param>
        public static List<string> GetImageSources(string htmlContent)
        {
            List<string> resut = new List<string>();


            // Matches one of the listed spellings of src, then text without '>' up to jpg, bmp,
            // gif or png followed by a quote.
            Regex regex = new Regex(@"(src|Src|SRC|sRC|SrC)[^>]*[^/].(?:jpg|bmp|gif|png)(?:""|')");
            MatchCollection matches = regex.Matches(htmlContent);
            string afterCut = string.Empty;
            int sIndex = 0; //起始位置
            int eIndex = 0;  //结束位置
            for (int i = 0; i < matches.Count; i++)
            {
                // The address runs from after the first quote in the match to before its last
                // character: src="a/b.png" gives sIndex 5 and length 7, so "a/b.png".
                sIndex = matches[i].Value.IndexOfAny(new[] { '"', '\'' }) + 1;
                eIndex = matches[i].Value.Length - sIndex - 1;
                afterCut = matches[i].Value.Substring(sIndex, eIndex);

                resut.Add(afterCut);
            }
            return resut;

        }


        /// <summary>
        /// 判断是否包含图片
        /// </summary>
        /// <param name="htmlContent"></param>
        /// <returns></returns>
        public static bool ContainsImage(string htmlContent)
        {
            Regex regex = new Regex(@"(src|Src|SRC|sRC|SrC)[^>]*[^/].(?:jpg|bmp|gif|png)(?:""|')");
            // Uses the same pattern as GetImageSources.
            return regex.Match(htmlContent).Success;
        }
        #endregion
        #region 提取文本中包含的链接集
        /// <summary>
        /// 提取文本中包含的链接
        /// </summary>
        /// <param name="htmlContent"></param>
        /// <returns></returns>
        public static List<string> GetHyperLinks(string htmlContent)
        {
            List<string> result = new List<string>();

            Regex regex = new Regex(@"href[^>]*[^/].(?:""|')", RegexOptions.IgnoreCase);
            MatchCollection matches = regex.Matches(htmlContent);
            string atrLink = string.Empty;
            int sIndex = 0; //起始位置
            int eIndex = 0;  //结束位置

            for (int i = 0; i < matches.Count; i++)
            {
                // sIndex is one past the opening quote, so Value[sIndex - 1] below is that quote
                // character.
                sIndex = matches[i].Value.IndexOfAny(new[] { '"', '\'' }) + 1;
                // The match may run past the closing quote, since [^>]* is greedy, so the text is
                // cut again at the first quote like the opening one.
                eIndex = matches[i].Value.Length - sIndex;
                atrLink = matches[i].Value.Substring(sIndex, eIndex);
                eIndex = atrLink.IndexOf(matches[i].Value[sIndex - 1]);
    
                //存在外链，但没有链接，如：mailto 链接，考虑其它一些外链的情况
                if (eIndex < 0)
                {
                    // A match with no closing quote of the same kind is skipped.
                    continue;

                }
                atrLink = atrLink.Substring(0, eIndex);
                // Only text accepted by IsURL is kept, once each, in order of first appearance.
                if (IsURL(atrLink) && !result.Contains(atrLink))
                    result.Add(atrLink);

            }

            return result;
        }
        #endregion
        #region 获取指定字符串正则检测数据
        public static bool IsMatched(string str, string regexRule)
        {
            Regex regex = new Regex(regexRule);
            // Not anchored unless regexRule is, so a match anywhere in str counts.
            return regex.Match(str).Success;
        }
        #endregion
        #region SubString 从指定字串中截取开始和结束的中间字符串
        /// <summary>
        /// 从指定字串中截取开始和结束的中间字符串
        /// </summary>
        /// <param name="str">指定字符串</param>
        /// <param name="strStart">开始字符</param>
        /// <param name="strEnd">结束字符</param>
        /// <returns></returns>
        public static string SubString(string str, string strStart, string strEnd)
        {
            // The result is the text between the first strStart and the next strEnd after it, e.g.
            // "a[b]c" with "[" and "]" gives "b".
            int sIndex = str.IndexOf(strStart) + strStart.Length;
            int eIndex = str.IndexOf(strEnd, sIndex);
            return str.Substring(sIndex, eIndex - sIndex);
        }
        #endregion

        #region Trim 清除某字符串中的空格和回车换行
        /// <summary>
        /// 清除某字符串中的空格和回车换行
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Trim(string str)
        {
            if (string.IsNullOrEmpty(str)) return string.Empty;
            // Spaces, carriage returns, line feeds and tabs are removed everywhere, not only at
            // the ends; the final Trim then strips any other whitespace left at the ends.
            return str.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
        }
        #endregion
    }
}
