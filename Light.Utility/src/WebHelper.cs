/*
 * Provides static helpers for ASP.NET requests: the current HttpContext, query and form values,
 * session values, and cookies encrypted with a fixed key through Base64StringCryptor. It also
 * sends GET and POST requests. GetData feeds the location lookups, which cut the region text out
 * of an external IP lookup page. Network errors come back as text rather than exceptions, and the
 * parsers then find no markers and return empty strings. Most members read HttpContext.Current and
 * need a live request.
 */
namespace Light.Utility
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Web;
    using Light.Utility.Security;

    public class WebHelper
    {
        public static HttpContext CurContext
        {
            get
            {
                return HttpContext.Current;
            }
        }

        public static string GetBelongsCity()
        {
            return GetBelongsCity(HttpContext.Current.Request.UserHostAddress);
        }

        /// <summary>
        /// Takes the text between the first "省" and the first "市". If "省" is at 2 and "市" at 5,
        /// index is 3 and two characters are returned. With no "省", index is 0 and the slice starts
        /// at the beginning. An empty result means no "市" follows.
        /// </summary>
        public static string GetBelongsCity(string strIPAddress)
        {
            string str = string.Empty;
            string belongsInfo = GetBelongsInfo(strIPAddress);
            int index = belongsInfo.IndexOf("省") + 1;
            int cityEnd = belongsInfo.IndexOf("市");
            if ((cityEnd - index) > 0)
            {
                str = belongsInfo.Substring(index, cityEnd - index);
            }
            return str;
        }

        public static string GetBelongsInfo()
        {
            return GetBelongsInfo(HttpContext.Current.Request.UserHostAddress);
        }

        /// <summary>
        /// Fetches the lookup page decoded as GB2312 and keeps the text between the two marker
        /// phrases, with list-item boundaries removed. If the end marker is absent or not after the
        /// start, the result is empty.
        /// </summary>
        public static string GetBelongsInfo(string strIPAddress)
        {
            string s = GetData("http://www.ip138.com/ips1388.asp?ip=" + strIPAddress + "&action=2", null, Encoding.GetEncoding("gb2312"));
            int start = s.IndexOf("本站主数据：") + "本站主数据：".Length;
            int end = s.IndexOf("参考数据一");
            if ((end - start) > 0)
            {
                return s.Substring(start, end - start).Replace("</li><li>", "");
            }
            return string.Empty;
        }

        public static string GetBelongsProvince()
        {
            return GetBelongsProvince(HttpContext.Current.Request.UserHostAddress);
        }

        /// <summary>
        /// Tries "省", then "市", then "自治", and keeps the text up to the match, with "区" after
        /// "自治". If none is found, the result is empty.
        /// </summary>
        public static string GetBelongsProvince(string strIPAddress)
        {
            string str = string.Empty;
            string belongsInfo = GetBelongsInfo(strIPAddress);
            int index = belongsInfo.IndexOf("省") + 1;
            if (index > 0)
            {
                str = belongsInfo.Substring(0, index);
            }
            else
            {
                index = belongsInfo.IndexOf("市") + 1;
                if (index > 0)
                {
                    str = belongsInfo.Substring(0, index);
                }
                else
                {
                    index = belongsInfo.IndexOf("自治") + 1;
                    // IndexOf("自治") + 1 is one past the match start, and two more characters are
                    // added. For a match at 3 the length is 6, covering the two matched characters
                    // and one after them. With no match the length is 0, giving an empty string.
                    str = belongsInfo.Substring(0, index > 0 ? index + 2 : 0);
                }
            }
            return str;
        }

        /// <summary>
        /// Cookie values are stored encrypted with a fixed key. A missing or empty cookie returns
        /// an empty string without calling Decrypt.
        /// </summary>
        public static string GetCookie(string key)
        {
            string str = string.Empty;
            string cText = (HttpContext.Current.Request.Cookies[key] != null) ? HttpContext.Current.Request.Cookies[key].Value : string.Empty;
            if (!string.IsNullOrEmpty(cText))
            {
                str = Base64StringCryptor.Decrypt(cText, "COOKIE_KEY_PLACEHOLDER");
            }
            return str;
        }

        public static string GetCookie(string key, string defaultValue)
        {
            string str = GetCookie(key);
            if (string.IsNullOrEmpty(str))
            {
                str = defaultValue;
            }
            return str;
        }

        /// <summary>
        /// data is appended after "?", so url must not already carry a query. Only WebException is
        /// turned into an error message, and a malformed URL still throws UriFormatException.
        /// </summary>
        public static string GetData(string url, string data, Encoding encoding)
        {
            string str = url;
            if (!string.IsNullOrEmpty(data))
            {
                str = url + "?" + data;
            }
            Uri requestUri = new Uri(str);
            WebRequest request = WebRequest.Create(requestUri);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse) request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, encoding))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException exception)
            {
                return ("无法连接到服务器\r\n错误信息：" + exception.Message);
            }
        }

        /// <summary>
        /// Returns empty outside a request. Inside one, a stored value that is not a string, or a
        /// missing value, gives null.
        /// </summary>
        public static string GetSession(string name)
        {
            if (HttpContext.Current != null)
            {
                return (HttpContext.Current.Session[name] as string);
            }
            return string.Empty;
        }

        public static string GetSession(string name, string defaultValue)
        {
            string str = GetSession(name);
            if (string.IsNullOrEmpty(str))
            {
                str = defaultValue;
            }
            return str;
        }

        /// <summary>
        /// The value is cast directly. A value of another type throws InvalidCastException, and a
        /// missing value with a value-type T fails too. The overload with a default checks for null
        /// first.
        /// </summary>
        public static T GetSession<T>(string name)
        {
            if (HttpContext.Current != null)
            {
                return (T) HttpContext.Current.Session[name];
            }
            return default(T);
        }

        /// <summary>
        /// defaultValue is returned when nothing is stored under name.
        /// </summary>
        public static T GetSession<T>(string name, T defaultValue)
        {
            T local = defaultValue;
            if (HttpContext.Current != null && HttpContext.Current.Session[name] != null)
            {
                local = GetSession<T>(name);
            }
            return local;
        }

        public static bool IsRequest(string name)
        {
            // Request[name] searches the query string, form, cookies and server variables, so the
            // QueryString test is already covered by it.
            return (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString[name]) || !string.IsNullOrEmpty(HttpContext.Current.Request[name]));
        }

        /// <summary>
        /// The body is always encoded as ASCII. encoding only names the charset in the header and
        /// decodes the reply. ContentLength must equal the byte count written below.
        /// </summary>
        public static string PostData(string url, string data, Encoding encoding)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(data);
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded;charset=" + encoding.WebName;
            request.ContentLength = bytes.Length;
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                using (WebResponse response = request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (WebException exception)
            {
                return ("无法连接到服务器\r\n错误信息：" + exception.Message);
            }
        }

        public static string Request(string name)
        {
            return HttpContext.Current.Request[name];
        }

        public static void SetCookie(string key, string value)
        {
            SetCookie(key, value, 30.0);
        }

        /// <summary>
        /// Only a non-empty value is encrypted. An empty one is written as-is and reads back
        /// through GetCookie as empty. Expiry is counted from local time, 30 days by default.
        /// </summary>
        public static void SetCookie(string key, string value, double expireDays)
        {
            if (!string.IsNullOrEmpty(value))
            {
                value = Base64StringCryptor.Encrypt(value, "COOKIE_KEY_PLACEHOLDER");
            }
            HttpCookie cookie = new HttpCookie(key, value)
            {
                Expires = DateTime.Now.AddDays(expireDays)
            };
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        public static void SetSession(string name, object value)
        {
            // Outside a request nothing is stored and no error is raised.
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Session[name] = value;
            }
        }
    }
}
