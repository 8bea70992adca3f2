/*
 * Reads XML attributes and element text as string, bool, int, decimal or float, with parallel
 * overloads for LINQ to XML XElement and DOM XmlElement. An overload returns the caller's default
 * when its value is missing or does not parse. The two-argument string forms pass string.Empty as
 * that default. The two families differ in places: the XmlElement bool forms also accept integers,
 * and the string text getters return empty text rather than the default.
 */
using System.Xml.Linq;

namespace Light.Utility
{
    public static class XmlHelper
    {
        public static string GetAttributeValue(XElement element, string attributeName)
        {
            return GetAttributeValue(element, attributeName, string.Empty);
        }

        public static string GetAttributeValue(XElement element, string attributeName, string defaultValue)
        {
            // element must not be null, because it is dereferenced directly here and in the other
            // overloads.
            XAttribute xAttribute = element.Attribute(attributeName);
            // An attribute that is present but empty, as in name="", counts as missing and yields
            // the default.
            if (xAttribute != null && !string.IsNullOrEmpty(xAttribute.Value))
                defaultValue = xAttribute.Value;

            return defaultValue;
        }

        public static bool GetAttributeValue(XElement element, string attributeName, bool defaultValue)
        {
            bool tempValue = false;
            XAttribute xAttribute = element.Attribute(attributeName);
            // bool.TryParse accepts only "true" or "false", in any letter case and with
            // surrounding whitespace ignored; "1" or "yes" leave the default.
            if (xAttribute != null && bool.TryParse(xAttribute.Value, out tempValue))
            {
                defaultValue = tempValue;
            }

            return defaultValue;
        }
        
        public static int GetAttributeValue(XElement element, string attributeName, int defaultValue)
        {
            int tempValue = 0;
            XAttribute xAttribute = element.Attribute(attributeName);
            // int.TryParse uses the current culture; a value such as "12.0", or one beyond the int
            // range, fails and returns the default.
            if (xAttribute != null && int.TryParse(xAttribute.Value, out tempValue))
            {
                defaultValue = tempValue;
            }

            return defaultValue;
        }

        public static decimal GetAttributeValue(XElement element, string attributeName, decimal defaultValue)
        {
            decimal tempValue = 0;
            XAttribute xAttribute = element.Attribute(attributeName);
            // decimal.TryParse reads with the current culture and allows group separators. "1.5"
            // gives 1.5 where '.' is the decimal point, but 15 in a culture where '.' separates
            // thousands.
            if (xAttribute != null && decimal.TryParse(xAttribute.Value, out tempValue))
            {
                defaultValue = tempValue;
            }

            return defaultValue;
        }

        public static float GetAttributeValue(XElement element, string attributeName, float defaultValue)
        {
            float tempValue = 0;
            XAttribute xAttribute = element.Attribute(attributeName);
            // float.TryParse also follows the current culture and accepts exponents, so "1e3"
            // gives 1000.
            if (xAttribute != null && float.TryParse(xAttribute.Value, out tempValue))
            {
                defaultValue = tempValue;
            }

            return defaultValue;
        }

        public static string GetAttributeValue(System.Xml.XmlElement element, string attributeName)
        {
            return GetAttributeValue(element, attributeName, string.Empty);
        }

        public static string GetAttributeValue(System.Xml.XmlElement element, string attributeName, string defaultValue)
        {
            string returnValue = defaultValue;
            // XmlElement.GetAttribute returns an empty string for a missing attribute, so a
            // missing and an empty attribute both fall back to the default.
            defaultValue = element.GetAttribute(attributeName);
            if (!string.IsNullOrEmpty(defaultValue))
                returnValue = defaultValue;

            return returnValue;
        }

        public static bool GetAttributeValue(System.Xml.XmlElement element, string attributeName, bool defaultValue)
        {
            bool returnvalue = defaultValue;
            int intTemp = 0;
            string tempvalue = element.GetAttribute(attributeName);
            // Example: "True" gives true. Failing a bool parse, an integer is read as a flag, so
            // "1" gives true, "0" or "-2" give false, and any other text keeps the default.
            if (bool.TryParse(tempvalue, out defaultValue))
            {
                returnvalue = defaultValue;
            }
            else if (int.TryParse(tempvalue, out intTemp))
            {
                returnvalue = intTemp > 0;
            }

            return returnvalue;
        }

        public static int GetAttributeValue(System.Xml.XmlElement element, string attributeName, int defaultValue)
        {
            int returnvalue = defaultValue;
            string tempvalue = element.GetAttribute(attributeName);
            // A missing attribute arrives here as an empty string, which int.TryParse rejects, so
            // the default is returned.
            if (int.TryParse(tempvalue, out defaultValue))
            {
                returnvalue = defaultValue;
            }

            return returnvalue;
        }

        public static decimal GetAttributeValue(System.Xml.XmlElement element, string attributeName, decimal defaultValue)
        {
            decimal returnvalue = defaultValue;
            string tempvalue = element.GetAttribute(attributeName);
            if (decimal.TryParse(tempvalue, out defaultValue))
            {
                returnvalue = defaultValue;
            }

            return returnvalue;
        }

        public static float GetAttributeValue(System.Xml.XmlElement element, string attributeName, float defaultValue)
        {
            float returnvalue = defaultValue;
            string tempvalue = element.GetAttribute(attributeName);
            if (float.TryParse(tempvalue, out defaultValue))
            {
                returnvalue = defaultValue;
            }

            return returnvalue;
        }

        public static string GetValue(XElement element)
        {
            return GetValue(element, string.Empty);
        }

        public static string GetValue(XElement element, string defaultValue)
        {
            // XElement.Value joins the text of all descendants and is an empty string, not null,
            // for an element without text. So <a/> yields "" rather than defaultValue, and
            // <a>1<b>2</b></a> yields "12".
            string tempValue = element.Value;
            if (tempValue != null)
                defaultValue = tempValue;

            return defaultValue;
        }

        public static bool GetValue(XElement element, bool defaultValue)
        {
            bool tempValue = false;
            string strValue = element.Value;
            // Unlike the XmlElement overload, an integer such as "1" is not read as true here.
            if (strValue != null && bool.TryParse(strValue, out tempValue))
            {
                defaultValue = tempValue;
            }

            return defaultValue;
        }

        public static int GetValue(XElement element, int defaultValue)
        {
            int tempvalue = 0;
            string strValue = element.Value;
            // int.TryParse's default style allows surrounding whitespace, so <n> 42 </n> gives 42.
            if (strValue != null && int.TryParse(strValue, out tempvalue))
            {
                defaultValue = tempvalue;
            }

            return defaultValue;
        }

        public static decimal GetValue(XElement element, decimal defaultValue)
        {
            decimal tempvalue = 0;
            string strValue = element.Value;
            if (strValue != null && decimal.TryParse(strValue, out tempvalue))
            {
                defaultValue = tempvalue;
            }

            return defaultValue;
        }

        public static float GetValue(XElement element, float defaultValue)
        {
            float tempvalue = 0;
            string strValue = element.Value;
            if (strValue != null && float.TryParse(strValue, out tempvalue))
            {
                defaultValue = tempvalue;
            }

            return defaultValue;
        }


        public static string GetValue(System.Xml.XmlElement element)
        {
            return GetValue(element, string.Empty);
        }

        public static string GetValue(System.Xml.XmlElement element, string defaultValue)
        {
            // InnerText also joins the text of all child nodes and is empty for an element with no
            // content, so an empty element returns "" rather than defaultValue.
            string tempValue = element.InnerText;
            if (tempValue != null)
                defaultValue = tempValue;

            return defaultValue;
        }

        public static bool GetValue(System.Xml.XmlElement element, bool defaultValue)
        {
            bool tempValue = false;
            int intTemp = 0;
            string strValue = element.InnerText;
            if (strValue != null && bool.TryParse(strValue, out tempValue))
            {
                defaultValue = tempValue;
            }
            else if (int.TryParse(strValue, out intTemp))
            {
                // Reached when the text is neither "true" nor "false": a positive integer means
                // true, and zero or a negative number means false.
                defaultValue = intTemp > 0;
            }

            return defaultValue;
        }

        public static int GetValue(System.Xml.XmlElement element, int defaultValue)
        {
            int tempvalue = 0;
            string strValue = element.InnerText;
            if (strValue != null && int.TryParse(strValue, out tempvalue))
            {
                // Text such as "3.0" does not parse as int, so the default is returned rather than
                // 3.
                defaultValue = tempvalue;
            }

            return defaultValue;
        }

        public static decimal GetValue(System.Xml.XmlElement element, decimal defaultValue)
        {
            decimal tempvalue = 0;
            string strValue = element.InnerText;
            if (strValue != null && decimal.TryParse(strValue, out tempvalue))
            {
                defaultValue = tempvalue;
            }

            return defaultValue;
        }

        public static float GetValue(System.Xml.XmlElement element, float defaultValue)
        {
            float tempvalue = 0;
            string strValue = element.InnerText;
            // Parsing follows the current culture, as in the decimal overload. The result is
            // rounded to float precision, so "0.1" is stored as the nearest float value.
            if (strValue != null && float.TryParse(strValue, out tempvalue))
            {
                defaultValue = tempvalue;
            }

            return defaultValue;
        }
    }
}
