/*
 * Converts between DataTable rows and objects through attribute metadata read by ReflectionHelper.
 * ConvertTo imports rows into objects. The type must carry a named ImportField, each property maps
 * to a column name, an optional dictionary renames those names to the table's real headers, and a
 * name containing "*" marks a required column. ToDataTable and ToDisplayTable export the other
 * way, using ImportField names or DisplayName values as headers and turning enums, dates, decimals
 * and (for display) booleans into text.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Light.Utility {
    public static class DataTableHelper {
        public static List<T> ConvertTo<T>(this DataTable dt) where T : class, new() {
            // With no mapping dictionary, the declared field names must match the table headers
            // exactly.
            return ConvertTo<T>(dt, null);
        }

        public static List<T> ConvertTo<T>(DataTable dt, Dictionary<string, string> dicMapping) where T : class, new() {
            // A missing or empty type-level import name rejects the type before any row is read.
            string display = ReflectionHelper.GetImportField<T>();
            if (string.IsNullOrEmpty(display)) {
                throw new NotSupportedException("类型" + typeof(T).Name + "不支持导入！如需支持，请添加带Name参数的 ImportField 特性标签");
            }
            List<T> list = new List<T>();
            // Keys are property names and values are the column names declared for them.
            Dictionary<string, string> dicPropFiel = ReflectionHelper.GetImportFields<T>();
            foreach (string prop in dicPropFiel.Keys) {
                string columnName = GetRealColumnName(dicMapping, dicPropFiel[prop]);
                // Checks the schema before touching any row, and only for required columns. The
                // star must appear in the mapped name: if field "*Name" is mapped to "FullName",
                // that column is no longer treated as required.
                if (columnName != null && columnName.Contains("*") && !dt.Columns.Contains(columnName)) {
                    throw new Exception("导入的数据格式有误，不包含名称为： " + columnName + " 的必填列！");
                }
            }
            foreach (DataRow dr in dt.Rows) {
                T t = new T();
                foreach (string prop in dicPropFiel.Keys) {
                    string columnName = GetRealColumnName(dicMapping, dicPropFiel[prop]);
                    object drVal = null;
                    if (dt.Columns.Contains(columnName)) {
                        drVal = dr[columnName];
                    }
                    else {
                        // An optional column absent from the table is skipped, leaving the
                        // property at its default from new T().
                        continue;
                    }
                    // A required cell that is DBNull or has empty text aborts the whole import,
                    // and no partial list is returned.
                    if (columnName.Contains("*") && (drVal == null || drVal == DBNull.Value || string.IsNullOrEmpty(drVal.ToString()))) {
                        throw new Exception("必填项：“ " + columnName  + "” 不能为空！");
                    }
                    // Empty cells are never written, so the property keeps its constructor default
                    // instead of receiving DBNull or an empty string.
                    if (drVal != null && drVal != DBNull.Value
                        && !string.IsNullOrEmpty(drVal.ToString())) {
                        ReflectionHelper.SetPropertyValue(t,
                                                          prop,
                                                          drVal);
                    }
                }
                list.Add(t);
            }
            return list;
        }

        /// <summary>
        /// 将 已声明了特性(ImportField)的类型，转为DataTable，Column的Name实际上为ImportField 的属性N值，
        /// 即类中的Name参数值
        /// </summary>
        public static DataTable ToDataTable<T>(params T[] models) {
            string tableName = ReflectionHelper.GetImportField<T>();
            if (string.IsNullOrEmpty(tableName)) {
                throw new NotSupportedException("类型" + typeof(T).Name + "不支持导出！如需支持，请添加带Name参数的ImportField 特性标签");
            }
            // The table name is the import name plus a yyyyMMdd_HHmmss stamp from the local clock.
            string wellFormateTableName = ReflectionHelper.GetImportField<T>() + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
            DataTable dt = new DataTable(wellFormateTableName);
            Dictionary<string, string> dic = ReflectionHelper.GetImportFields<T>();
            foreach (string prop in dic.Keys) {
                // Two properties that declare the same column name share one column, and the later
                // property in dictionary order overwrites the earlier value in each row.
                if (!dt.Columns.Contains(dic[prop]))
                    dt.Columns.Add(dic[prop]);
            }

            foreach (T tmp in models) {
                DataRow dr = dt.NewRow();
                foreach (string prop in dic.Keys) {
                    object value = ReflectionHelper.GetPropertyValue(tmp, prop);
                    if (value is Enum) {
                        // Enums export as their Description text through EnumHelper, not as their
                        // name or number.
                        dr[dic[prop]] = EnumHelper.GetEnumDesc((Enum)value);
                    }
                    else if (value is DateTime) {
                        // The time part is dropped, so any moment of a day exports as that day
                        // alone.
                        dr[dic[prop]] = Convert.ToDateTime(value).ToString("yyyy-MM-dd");
                    }
                    else if (value is decimal) {
                        // Fixed two places: 3.456m becomes "3.46" and 5m becomes "5.00".
                        dr[dic[prop]] = Convert.ToDecimal(value).ToString("F2");
                    }
                    else {
                        dr[dic[prop]] = value;
                    }
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// 将 已声明了特性(DisplayName)的类型，转为DataTable，此处的Column就为DisplayName的值
        /// </summary>
        public static DataTable ToDisplayTable<T>(this T[] models) {
            string tableName = ReflectionHelper.GetDisplayName(typeof(T), typeof(T).Name);
            string wellFormateTableName = tableName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
            DataTable dt = new DataTable(wellFormateTableName);
            Dictionary<string, string> dic = ReflectionHelper.GetDisplayNames<T>();
            foreach (string prop in dic.Keys) {
                // Unlike ToDataTable, there is no duplicate check here: two properties with the
                // same display name make Columns.Add throw DuplicateNameException.
                dt.Columns.Add(dic[prop]);
            }
            foreach (T tmp in models) {
                DataRow dr = dt.NewRow();
                foreach (string prop in dic.Keys) {
                    object value = ReflectionHelper.GetPropertyValue(tmp, prop);
                    if (value is Enum) {
                        dr[dic[prop]] = EnumHelper.GetEnumDesc((Enum)value);
                    }
                    else if (value is DateTime) {
                        dr[dic[prop]] = Convert.ToDateTime(value).ToString("yyyy-MM-dd");
                    }
                    else if (value is decimal) {
                        dr[dic[prop]] = Convert.ToDecimal(value).ToString("F2");
                    }
                    else if (value is bool) {
                        // True renders as a check mark and false as a single space.
                        dr[dic[prop]] = ((bool) value)?"√":" ";
                    }
                    else {
                        dr[dic[prop]] = value;
                    }
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// 判断DataTable是否包含指定的所有列
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="columns"></param>
        ///<returns></returns>
        public static bool Contains(DataTable dt, params string[] columns) {
            // Starts true, so an empty column list yields true; the loop stops at the first header
            // the table lacks.
            bool blResult = true;
            foreach (string column in columns) {
                if (!dt.Columns.Contains(column)) {
                    blResult = false;
                    break;
                }
            }
            return blResult;
        }
/// <summary>
        /// 只有在提供了映射值的情况，才使用映射值
        /// </summary>
        /// <param name="dicMapping"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private static string GetRealColumnName(Dictionary<string, string> dicMapping, string field) {
            ///只有当字段对应正常时，才会根据字段为KEY去获取相应的Column值
            if (field != null
                && dicMapping != null
                && dicMapping.ContainsKey(field)) {
                // Only a field present as a key is renamed. A null field, a null dictionary or an
                // unmapped field comes back unchanged: {"*Name":"*FullName"} turns "*Name" into
                // "*FullName" and leaves "Age" as it is.
                field = dicMapping[field];
            }
            return field;
        }
    }
}
