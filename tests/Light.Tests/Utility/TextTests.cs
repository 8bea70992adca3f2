/*
 * Exercises the date, string, XML, file, serialization, encryption and localisation helpers with
 * fixed inputs and expected outputs. Most assertions are plain calls, but the file test creates a
 * unique folder under the temp path and removes it afterwards. One spot also switches the current
 * culture temporarily, and another writes into the process working folder. The expected values pin
 * down edge cases such as truncation, skipped invalid list items and independence from the current
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Light.Utility;
using Light.Utility.Security;
using Xunit;

namespace Light.Tests.Utility
{
    public class TextTests
    {
        [Fact]
        public void DateHelperComputesSpansAndBounds()
        {
            DateTime a = new DateTime(2024, 5, 15, 10, 30, 0), b = new DateTime(2022, 2, 10);
            // Days, Years and Months count from the second argument to the first, so swapping the
            // arguments gives a negative result. The two dates are 27 whole months and 2 whole
            // years apart, and the time of day does not add a day to the 825.
            Assert.Equal(825, DateHelper.Days(a, b));
            Assert.Equal(2, DateHelper.Years(a, b));
            Assert.Equal(-27, DateHelper.Months(b, a));
            Assert.Equal(new DateTime(2024, 5, 15), DateHelper.GetStartOfDay(a));
            // End bounds stop at the last whole second, 23:59:59, not at the last tick.
            Assert.Equal(new DateTime(2024, 5, 15, 23, 59, 59), DateHelper.GetEndOfDay(a));
            Assert.Equal(new DateTime(2024, 5, 31, 23, 59, 59), DateHelper.GetEndOfMonth(a));
            // Quarters follow calendar months, three to a quarter.
            Assert.Equal(Quarter.Second, DateHelper.GetQuarter(a));
            Assert.Equal(Quarter.First, DateHelper.GetQuarter(Month.January));
            Assert.Equal(Quarter.Fourth, DateHelper.GetQuarter(Month.December));
            Assert.Equal(new DateTime(2024, 4, 1), DateHelper.GetStartOf(a, DateSpan.Quarter));
            Assert.Equal(new DateTime(2024, 6, 30, 23, 59, 59), DateHelper.GetEndOf(a, DateSpan.Quarter));
            Assert.Equal(new DateTime(2024, 1, 1), DateHelper.GetStartOf(a, DateSpan.Year));
            Assert.Equal(new DateTime(2024, 12, 31, 23, 59, 59), DateHelper.GetEndOf(a, DateSpan.Year));
            Assert.Equal(new DateTime(2024, 5, 1), DateHelper.GetStartOf(a, DateSpan.Month));
            Assert.Equal(new DateTime(2024, 5, 15), DateHelper.GetStartOf(a, DateSpan.Day));
            // Weeks start on Sunday, and the week end is seven days later minus one second.
            Assert.Equal(DayOfWeek.Sunday, DateHelper.GetStartOfCurrentWeek().DayOfWeek);
            Assert.Equal(DateHelper.GetStartOfCurrentWeek().AddDays(7).AddSeconds(-1), DateHelper.GetEndOfCurrentWeek());
        }

        [Fact]
        public void StringHelperChecksAndTransforms()
        {
            Assert.True(StringHelper.IsDateTime("2024-05-15"));
            Assert.False(StringHelper.IsDateTime("1/2/3"));
            Assert.True(StringHelper.IsEmailAddress("a.b@mail.example.com"));
            Assert.False(StringHelper.IsEmailAddress("a.b@"));
            Assert.True(StringHelper.IsMobileNumber("13800000000"));
            Assert.False(StringHelper.IsMobileNumber("12800000000"));
            // Without a style argument the check allows a sign and thousands separators. With only
            // AllowDecimalPoint given, the leading space is still accepted.
            Assert.True(StringHelper.IsNumeric("-1,234.5"));
            Assert.False(StringHelper.IsNumeric("1.2.3"));
            Assert.True(StringHelper.IsNumeric(" 1.5", NumberStyles.AllowDecimalPoint));
            Assert.True(StringHelper.IsURL("http://localhost/a"));
            Assert.False(StringHelper.IsURL("localhost/a"));
            // A separator is inserted only where a lower-case letter is followed by a capital, so
            // MyURLName splits once and URL stays together.
            Assert.Equal("My URLName", StringHelper.Amead("MyURLName", ' '));
            // Overlapping matches count: aa occurs at positions 0 and 1 of aaa, giving 2.
            Assert.Equal(2, StringHelper.Count("aaa", "aa"));
            // Null items are skipped, and each kept item is wrapped in the quote character.
            Assert.Equal("'a','b'", StringHelper.Join(",", new[] { "a", null, "b" }, '\''));
            // The result, ellipsis included, fits the given length: three characters plus the
            // three dots make six.
            Assert.Equal("abc...", StringHelper.Truncate("abcdefgh", 6));
            // ToDBC maps full-width letters, digits and the ideographic space to their half-width
            // forms, and ToSBC does the reverse.
            Assert.Equal("A1 ", StringHelper.ToDBC("Ａ１\u3000"));
            Assert.Equal("Ａ１\u3000", StringHelper.ToSBC("A1 "));
            // A separator goes after every full group of 4 characters, and the short last group
            // gets no trailing separator.
            Assert.Equal("1234-5678-9", StringHelper.InsertFormat("123456789", 4, "-"));
            // Each pair splits at its first = only, so a=b=c keeps b=c as the value. The pair with
            // a blank key is dropped, while d, which has no =, is kept as a key.
            Dictionary<string, string> pars = StringHelper.StringParToDictionary("a=b=c& =x&d", '&', '=');
            Assert.Equal(new[] { "a", "d" }, pars.Keys.ToArray());
            Assert.Equal("b=c", pars["a"]);
            // Items that are not whole numbers, such as x or 1.5, are skipped, and negative
            // numbers are kept.
            Assert.Equal(new[] { 1, -2, 3 }, StringHelper.ToIntList("1,-2,x,3", ','));
            Assert.Equal(new[] { 7 }, StringHelper.ToIntList("1.5;7", ';'));
            // ToInt returns 0 for text that is not a whole number, while surrounding spaces are
            // allowed.
            Assert.Equal(0, StringHelper.ToInt("1.5"));
            Assert.Equal(12, StringHelper.ToInt(" 12"));
            // Position 2 picks the 2 of 123 and the 0 of 103, and the 0 comes back as an empty
            // string. Position -1 picks the first decimal digit.
            Assert.Equal("2", StringHelper.SubDecimalPart(123.45m, 2));
            Assert.Equal("4", StringHelper.SubDecimalPart(123.45m, -1));
            Assert.Equal("", StringHelper.SubDecimalPart(103.45m, 2));
            Assert.Equal("5", StringHelper.SubDecimalPart(0.5m, -1));
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so getting the same digit here shows
            // the result does not depend on the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("4", StringHelper.SubDecimalPart(123.45m, -1));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("text", StringHelper.SubString("<b>text</b>", "<b>", "</b>"));
            // Image sources are found whether the attribute uses single or double quotes.
            Assert.Equal(new[] { "a.png" }, StringHelper.GetImageSources("<img src='a.png'>"));
            string html = "<img src=\"/a/b.png\"><a href=\"http://x.org/page\">x</a><a href=\"rel.html\">r</a>";
            Assert.Equal(new[] { "/a/b.png" }, StringHelper.GetImageSources(html));
            Assert.True(StringHelper.ContainsImage(html));
            // Only absolute links are returned, so the relative rel.html is left out.
            Assert.Equal(new[] { "http://x.org/page" }, StringHelper.GetHyperLinks(html));
            // ToBase64 and FromBase64 round-trip an object through serialization.
            Assert.Equal(new List<int> { 1, 2 }, StringHelper.FromBase64(StringHelper.ToBase64(new List<int> { 1, 2 })));
        }

        [Fact]
        public void XmlHelperReadsValuesWithDefaults()
        {
            XElement x = XElement.Parse("<a n='5' f='true' d='1.5' bad='x'>7</a>");
            Assert.Equal("5", XmlHelper.GetAttributeValue(x, "n"));
            Assert.Equal("dv", XmlHelper.GetAttributeValue(x, "none", "dv"));
            // The type of the default picks the overload and decides how the attribute text is
            // parsed.
            Assert.True(XmlHelper.GetAttributeValue(x, "f", false));
            Assert.Equal(5, XmlHelper.GetAttributeValue(x, "n", 0));
            // The bad attribute does not parse as an int, so the default 9 comes back instead of
            // an exception.
            Assert.Equal(9, XmlHelper.GetAttributeValue(x, "bad", 9));
            Assert.Equal(1.5m, XmlHelper.GetAttributeValue(x, "d", 0m));
            Assert.Equal(7, XmlHelper.GetValue(x, 0));
            // An element with no text yields an empty string, not the default dv.
            Assert.Equal("", XmlHelper.GetValue(new XElement("e"), "dv"));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<a n='5' f='true' d='1.5'>7</a>");
            XmlElement e = doc.DocumentElement;
            // The XmlElement overloads behave like the XElement ones, defaults included.
            Assert.Equal("5", XmlHelper.GetAttributeValue(e, "n"));
            Assert.Equal("dv", XmlHelper.GetAttributeValue(e, "none", "dv"));
            Assert.True(XmlHelper.GetAttributeValue(e, "f", false));
            Assert.Equal(1.5f, XmlHelper.GetAttributeValue(e, "d", 0f));
            Assert.Equal(7m, XmlHelper.GetValue(e, 0m));
            Assert.Equal("7", XmlHelper.GetValue(e));
        }

        [Fact]
        public void TextHelperWritesIntoNewFolders()
        {
            string dir = Path.Combine(Path.GetTempPath(), "light-" + Guid.NewGuid().ToString("N"), "sub");
            string text = Path.Combine(dir, "a.txt");
            // Writing creates the missing folders along the way.
            TextHelper.WriteString(text, "第一行");
            TextHelper.AppendString(text, "x");
            // AppendString adds its text followed by CRLF, while WriteString wrote no line end.
            Assert.Equal("第一行x\r\n", TextHelper.ReadString(text));
            // A missing file reads as null.
            Assert.Null(TextHelper.ReadString(Path.Combine(dir, "none.txt")));
            // A path that runs through an existing file cannot become a folder, so an IOException
            // subtype is thrown.
            Assert.ThrowsAny<IOException>(() => TextHelper.WriteString(Path.Combine(text, "x.txt"), "y"));
            // A bare file name with no folder part is written relative to the working folder.
            TextHelper.WriteBytes("light-bare.bin", new byte[] { 3 });
            Assert.Equal(new byte[] { 3 }, File.ReadAllBytes("light-bare.bin"));
            File.Delete("light-bare.bin");
            TextHelper.WriteBytes(Path.Combine(dir, "b", "c.bin"), new byte[] { 1, 2 });
            Assert.Equal(new byte[] { 1, 2 }, TextHelper.ReadBytes(Path.Combine(dir, "b", "c.bin")));
            // Write and Read store and restore an object through serialization.
            TextHelper.Write(Path.Combine(dir, "d", "o.bin"), new List<string> { "x" });
            Assert.Equal(new List<string> { "x" }, TextHelper.Read<List<string>>(Path.Combine(dir, "d", "o.bin")));
            File.WriteAllText(Path.Combine(dir, "u8.txt"), "中文", new UTF8Encoding(true));
            File.WriteAllText(Path.Combine(dir, "u16.txt"), "中文", Encoding.Unicode);
            // Detection uses the byte order mark: EF BB BF gives UTF-8, and the little-endian
            // UTF-16 mark gives Unicode.
            Assert.Equal(Encoding.UTF8, TextHelper.GetEncoding(Path.Combine(dir, "u8.txt")));
            Assert.Equal(Encoding.Unicode, TextHelper.GetEncoding(Path.Combine(dir, "u16.txt")));
            // Detection must still work while another reader holds the file open.
            using (File.OpenRead(Path.Combine(dir, "u8.txt")))
            {
                Assert.Equal(Encoding.UTF8, TextHelper.GetEncoding(Path.Combine(dir, "u8.txt")));
            }
            // "中文" in GBK, then ASCII: not UTF-8, and the caller's position is kept.
            File.WriteAllBytes(Path.Combine(dir, "gbk.txt"), new byte[] { 0xD6, 0xD0, 0xCE, 0xC4, (byte)'a', (byte)'b' });
            using (FileStream gbk = File.OpenRead(Path.Combine(dir, "gbk.txt")))
            {
                gbk.Position = 3;
                // With no byte order mark, bytes that are not valid UTF-8 fall back to
                // Encoding.Default.
                Assert.Equal(Encoding.Default, TextHelper.GetEncoding(gbk));
                Assert.Equal(3, gbk.Position);
            }
            // Deletes the whole random parent folder, not just sub.
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }

        [Fact]
        public void SerializerAndCryptorsRoundTrip()
        {
            byte[] data = Serializer.Serialize(new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, Serializer.Deserialize<string[]>(data));
            // CreateMD5 is deterministic and changes when a single letter changes.
            Assert.Equal(Serializer.CreateMD5("abc"), Serializer.CreateMD5("abc"));
            Assert.NotEqual(Serializer.CreateMD5("abc"), Serializer.CreateMD5("abd"));
            Assert.Equal("secret", Base64StringCryptor.Decrypt(Base64StringCryptor.Encrypt("secret")));
            // A salt changes the ciphertext, and decrypting needs the same salt.
            string cipher = Base64StringCryptor.Encrypt("secret", "salty");
            Assert.NotEqual(cipher, Base64StringCryptor.Encrypt("secret", "pepper"));
            Assert.Equal("secret", Base64StringCryptor.Decrypt(cipher, "salty"));
            // The amount is hidden using a numeric key. The round trip is compared through double
            // to six decimal places because it need not be exact.
            decimal x = FormulaCryptor.Encrypt(1234.5m, "42");
            Assert.NotEqual(1234.5m, x);
            Assert.Equal(1234.5, (double)FormulaCryptor.Decrypt(x, "42"), 6);
        }

        [Fact]
        public void LocalizeWritesCurrenciesAndDates()
        {
            // The zero cents place adds nothing after the jiao unit.
            Assert.Equal("壹仟贰佰叁拾肆元伍角", Localize.ToChineseCurrency(1234.5m));
            Assert.Equal("人民币", Localize.GetCurrencyName("CNY"));
            Assert.Equal("美元", Localize.GetCurrencyName("USD"));
            // A currency code with no known culture falls back to the invariant culture.
            Assert.Equal(CultureInfo.InvariantCulture, Localize.GetCultureInfo("TZS"));
            Assert.Equal("$1,234.50", Localize.ToCurrencyString("USD", 1234.5m));
            // A null amount gives an empty string.
            Assert.Equal(string.Empty, Localize.ToCurrencyString((decimal?)null));
            DateTime d = new DateTime(2024, 5, 6);
            Assert.Contains("2024", Localize.ToYearMonthDayString("CNY", d));
            Assert.Contains("5", Localize.ToMonthDayString("CNY", d));
            Assert.Contains("2024", Localize.ToYearString("USD", d));
        }
    }
}
