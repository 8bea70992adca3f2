/*
 * Turns DataTable rows and object sequences into JSON text by hand with StringBuilder. Every value
 * is written as a quoted, JavaScript-escaped string. Null or empty input yields an empty string
 * rather than "[]". The object overloads read property names, values and the
 * JsonSerialize/NonJsonSerialize attributes through ReflectionHelper. The sequence overload wraps
 * one single-object result per element in an array.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using System.Web;

namespace Light.Utility
{
    public class JsonConverter
    {
        /// <summary>
        /// 转化为Json字符串
        /// </summary>
        public static string DataTableToJson(DataTable dt)
        {
            if (dt == null || dt.Rows.Count == 0)
                return string.Empty;
            // Example: columns Id and Name with one row (1, "a") give [{"Id":"1","Name":"a"}].
            StringBuilder sbJson = new StringBuilder();
            sbJson.Append("[");
            for (int i = 0, r = dt.Rows.Count, c = dt.Columns.Count; i < r; i++)
            {
                sbJson.Append("{");
                for (int j = 0; j < c; j++)
                {

                    sbJson.Append("\"" + dt.Columns[j].ColumnName + "\"");
                    sbJson.Append(":");
                    // Database nulls arrive as DBNull.Value, which is not null, and its ToString
                    // is empty, so such a cell is written as "".
                    if (dt.Rows[i][j] != null)
                    {
                        // Every value is written as an escaped JSON string through ToString, so the
                        // number 5 becomes "5".
                        sbJson.Append("\"" + HttpUtility.JavaScriptStringEncode(dt.Rows[i][j].ToString()) + "\"");
                    }
                    else
                    {
                        sbJson.Append("\" \"");
                    }
                    sbJson.Append(",");
                }
                // Drops the comma after this row's last column before closing the object.
                sbJson.Remove(sbJson.Length - 1, 1);
                sbJson.Append("}");
                sbJson.Append(",");

            }
            // The guard above ensures at least one row, so the last character here is the trailing
            // comma of the final row.
            sbJson.Remove(sbJson.Length - 1, 1);
            sbJson.Append("]");
            return sbJson.ToString();
        }
        /// <summary>
        /// 对象列表->JSON
        /// </summary>
        public static string ObjectToJson<T>(IEnumerable<T> objs)
        {
            // Count() enumerates the sequence. It is called again below and the foreach walks it
            // once more, so a lazily produced sequence is evaluated several times.
            if (objs == null || objs.Count() == 0)
                return string.Empty;
            //获取对象的属性
            IList<string> properties = ReflectionHelper.GetProperties<T>();
            StringBuilder sb = new StringBuilder("[");
            foreach (T obj in objs)
            {
                // Resolves to the single-object overload with the same T, so each element is
                // described by the properties ReflectionHelper lists for T.
                sb.Append(ObjectToJson(obj));
                sb.Append(",");
            }
            if (objs.Count() > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("]");
            return sb.ToString();
        }
        /// <summary>
        /// 对象->JSON
        /// </summary>
        public static string ObjectToJson<T>(T obj)
        {
            IList<string> properties = ReflectionHelper.GetProperties<T>();
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            foreach (string propertyName in properties)
            {
                // The key starts as the property name and is replaced by the attribute's Key value
                // when JsonSerializeAttribute is present.
                string key = propertyName;
                //如果不希望序列化这个属性
                if (ReflectionHelper.HasAttribute<T, NonJsonSerializeAttribute>(propertyName))
                {
                    continue;
                }
                //是否需要对属性进行重命名
                if (ReflectionHelper.HasAttribute<T, JsonSerializeAttribute>(propertyName))
                    key = ReflectionHelper.GetPropertyAttribute<T, JsonSerializeAttribute>(propertyName, "Key");
                //属性的名称
                sb.Append("\"" + key + "\"");
                // Convert.ToString turns a null property value into an empty string, so a null is
                // written as "".
                sb.Append(":");
                //属性值
                sb.Append("\"" + HttpUtility.JavaScriptStringEncode(Convert.ToString(ReflectionHelper.GetPropertyValue(obj, propertyName))) + "\"");
                sb.Append(",");
            }
            // Removes the comma after the last written property, if any.
            if (sb[sb.Length - 1] == ',')
                sb.Remove(sb.Length - 1, 1);
            sb.Append("}");
            return sb.ToString();
        }
    }
}
