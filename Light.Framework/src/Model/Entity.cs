/*
 * Defines the persisted base for model classes: an integer key, creation and update times and an
 * owning organization mapped through Castle ActiveRecord, plus unmapped per-instance state.
 * Subclasses override ValidateRules and report failures through AddValidateRules. IsValidated and
 * GetErrorMessage both clear the shared error list before rerunning those rules, so each call
 * reflects the current field values. GetOrderFields and GetSearchFields reflect over the runtime
 * type's public properties to build ordered maps from display name to column for attributes marked
 * sortable or searchable. SetValue and GetValue read and write an in-memory Hashtable that travels
 * with the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Castle.ActiveRecord;
using Light.Utility;
using System.Reflection;
using Light.Framework.Contract;
using System.ComponentModel;

namespace Light.Framework.Model
{
    [Serializable]
    public abstract class Entity : ActiveRecordBase, IEntity
    {
        /// <summary>
        /// 用于需要把任意数据绑定到一个Entity中，该Hashtable不会保存到数据库
        /// </summary>
        protected internal readonly Hashtable table = new Hashtable();
        /// <summary>
        /// The backing field starts at 0, not at the mapped unsaved value of -1; IsNew treats both
        /// as unsaved because it tests ID &lt;= 0.
        /// </summary>
        private int id;
        /// <summary>
        /// 主键，-1表示未保存的数据
        /// </summary>
        [PrimaryKey(UnsavedValue = "-1")]
        [DisplayName("条目ID")]
        public virtual int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Set to local time when the object is constructed; loading a record replaces it, and
        /// nothing in this class refreshes it later.
        /// </summary>
        private DateTime timeCreated = DateTime.Now;

        [Property]
        public virtual DateTime TimeCreated
        {
            get
            {
                return timeCreated;
            }
            set
            {
                timeCreated = value;
            }
        }

        /// <summary>
        /// Also starts at construction time, and nothing in this class advances it on change, so it
        /// moves only when assigned.
        /// </summary>
        private DateTime timeUpdated = DateTime.Now;

        [DisplayName("更新日期")]
        [Property]
        public virtual DateTime TimeUpdated
        {
            get { return timeUpdated; }
            set { timeUpdated = value; }
        }


        private Organization organization;

        /// <summary>
        /// Mapped as a many-to-one through the Organization_ID column; virtual so a subclass can
        /// replace the accessors, as Log does.
        /// </summary>
        [BelongsTo("Organization_ID")]
        public virtual Organization Organization
        {
            get { return organization; }
            set { organization = value; }
        }

        /// <summary>
        /// 是否为新建对象
        /// </summary>
        public bool IsNew
        {
            get
            {
                // A fresh instance holds 0 and an unsaved record -1; both give true, while any
                // stored key above 0 gives false.
                return ID <= 0;
            }
        }

        /// <summary>
        /// Shared scratch list: IsValidated and GetErrorMessage each clear it and let ValidateRules
        /// refill it through AddValidateRules, so it holds only the failures of the latest run.
        /// </summary>
        private List<string> errorMessages = new List<string>();
        
        /// <summary>
        /// 是否合法
        /// </summary>
        public bool IsValidated
        {
            get
            {
                errorMessages.Clear();
                this.ValidateRules();
                // True only when no AddValidateRules call in this run saw a false condition; the
                // base ValidateRules adds nothing, so an entity without an override always passes.
                return errorMessages.Count == 0;
            }
        }

        /// <summary>
        /// 返回错误信息
        /// </summary>
        /// <returns></returns>
        public string GetErrorMessage()
        {
            errorMessages.Clear();
            this.ValidateRules();
            // Each message already ends in a full-width semicolon, so failures "A" and "B" give
            // "A； B；"; an entity that passes gives an empty string.
            return string.Join(" ", errorMessages.ToArray());
        }

        /// <summary>
        /// 由子类继承该方法检查是否符合验证规则，需要调用AddValidateRules检查具体规则
        /// </summary>
        protected virtual void ValidateRules()
        {
 
        }

        /// <summary>
        /// 添加验证规则
        /// </summary>
        /// <param name="validated"></param>
        /// <param name="message"></param>
        protected void AddValidateRules(bool validated, string message)
        {
            if (!validated)
                errorMessages.Add(message + "；");
        }

        private string tag;
        /// <summary>
        /// 用于临时存贮一个字符串表示与该Entity相关的信息，该属性不保存到数据库中
        /// </summary>
        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public virtual string TimeCreatedFormatted
        {
            get
            {
                // Reads the raw field rather than the virtual property and keeps only the date
                // part, dropping the time of day.
                return timeCreated.ToString("yyyy-MM-dd");
            }
        }

        public virtual string TimeUpdatedFormatted
        {
            get
            {
                return timeUpdated.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// 获取Entity中配置了SortableAttribute的属性。
        /// 返回的结果Key为显示的名称，Value为属性对应的数据库字段。
        /// 返回结果是有序的，原则是根据SortableAttribute中的Index的大小排序。
        /// 如果多个相同，则按照Property的定义顺序排序。
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetOrderFields()
        {
            // Each entry pairs (display name, property name) with the attribute's Index, which
            // serves as the sort key.
            List<KeyValuePair<KeyValuePair<string, string>, int>> result = new List<KeyValuePair<KeyValuePair<string, string>, int>>();
            // Reflects on the runtime subclass, so properties it declares are included along with
            // the inherited public ones.
            PropertyInfo[] properties = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (properties != null && properties.Length > 0)
            {
                foreach (var item in properties)
                {
                    var attributes = (SortableAttribute[])item.GetCustomAttributes(typeof(SortableAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        foreach (var attribute in attributes)
                        {
                            // Only attributes with Sortable set contribute; the column is always
                            // the property's own name.
                            if (attribute != null && attribute.Sortable)
                            {
                                string columnName = item.Name;
                                // An explicit DisplayName on the attribute wins; otherwise the
                                // name comes from ReflectionHelper.
                                string displayName = !string.IsNullOrEmpty(attribute.DisplayName) ? attribute.DisplayName : ReflectionHelper.GetDisplayName(item);
                                // Skips a column already listed, so a property with several
                                // qualifying attributes yields one entry, from the first attribute
                                // seen.
                                if (!result.Exists(i => i.Key.Value == columnName))
                                    result.Add(new KeyValuePair<KeyValuePair<string,string>,int>(new KeyValuePair<string,string>(displayName, columnName), attribute.Index));
                            }
                        }
                    }
                }
            }
            // 排序
            result.Sort(delegate(KeyValuePair<KeyValuePair<string,string>, int> x, KeyValuePair<KeyValuePair<string,string>, int> y)
            {
                // Ascending by Index: properties with Index 2 and 1 come out with the Index 1
                // entry first.
                return x.Value.CompareTo(y.Value);
            });
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            int length = result.Count;
            for (int i = 0; i < length; i++)
            {
                // Dictionary.Add throws ArgumentException if two entries share a display name,
                // even when their columns differ.
                dictionary.Add(result[i].Key.Key, result[i].Key.Value);
            }
            return dictionary;
        }

        /// <summary>
        /// 获取Entity中配置了SearchableAttribute的属性。
        /// 返回的结果Key为显示的名称，Value为属性对应的数据库字段。
        /// 返回结果是有序的，原则是根据SearchableAttribute中的DisplayIndex的大小排序。
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetSearchFields()
        {
            // Same steps as GetOrderFields, except that no Sortable flag is checked, so every
            // SearchableAttribute counts, and the column can be redirected.
            var result = new List<KeyValuePair<KeyValuePair<string, string>, int>>();
            PropertyInfo[] properties = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (properties != null && properties.Length > 0)
            {
                foreach (var item in properties)
                {
                    var attributes = (SearchableAttribute[])item.GetCustomAttributes(typeof(SearchableAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        foreach (var attribute in attributes)
                        {
                            if (attribute != null)
                            {
                                // A PropertyName set on the attribute replaces the property's own
                                // name as the column.
                                string columnName = !string.IsNullOrEmpty(attribute.PropertyName) ? attribute.PropertyName : item.Name;
                                string displayName = !string.IsNullOrEmpty(attribute.DisplayName) ? attribute.DisplayName : ReflectionHelper.GetDisplayName(item);
                                // Duplicates are judged by that resulting column, so two
                                // properties redirected to the same PropertyName keep only the
                                // first.
                                if (!result.Exists(i => i.Key.Value == columnName))
                                    result.Add(new KeyValuePair<KeyValuePair<string, string>, int>(new KeyValuePair<string, string>(displayName, columnName), attribute.DisplayIndex));
                            }
                        }
                    }
                }
            }
            // 排序
            result.Sort(delegate(KeyValuePair<KeyValuePair<string, string>, int> x, KeyValuePair<KeyValuePair<string, string>, int> y)
            {
                // Ordered by DisplayIndex ascending.
                return x.Value.CompareTo(y.Value);
            });
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            int length = result.Count;
            for (int i = 0; i < length; i++)
            {
                dictionary.Add(result[i].Key.Key, result[i].Key.Value);
            }
            return dictionary;
        }

        public void SetValue(string key, object value)
        {
            // Adds or overwrites, ending in the same state as assigning table[key] directly; a
            // null key throws from Hashtable.
            if (!this.table.ContainsKey(key))
                this.table.Add(key, value);
            else
                this.table[key] = value;
        }

        public T GetValue<T>(string key)
        {
            T value = default(T);
            // The Hashtable indexer returns null for a missing key, so absent keys and stored
            // nulls both fall back to default(T).
            object objValue = this.table[key];
            // The cast unboxes exactly: a stored int read as long, or any unrelated type, throws
            // InvalidCastException.
            if (objValue != null)
                value = (T)objValue;
            return value;
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            T value = defaultValue;
            // Same lookup as the other overload, but a missing or null value returns defaultValue;
            // GetValue("n", 5) with nothing stored under "n" gives 5.
            object objValue = this.table[key];
            if (objValue != null)
                value = (T)objValue;
            return value;
        }
    }
}
