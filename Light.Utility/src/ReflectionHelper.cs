/*
 * Reads and writes object members by reflection. It covers attribute values such as Description,
 * DisplayName and ImportFieldAttribute, enum description maps, property copying, type conversion,
 * and getting or setting values along dotted property paths. The path form links the parts:
 * GetImportFields builds keys like "Buyer.Name" or "Lines[0].Qty", and GetPropertyValue and
 * SetPropertyValue walk such keys segment by segment, where a segment with "[0]" stands for the
 * first element of a list property. SetPropertyValue creates missing intermediate objects through
 * TryGetPropertyValue and writes them back before setting the last segment. Attribute lookups
 * chain through GetPropertyAttribute and GetAttributeValue, which reads the attribute's own
 * property by name with GetPropertyValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.Linq.Expressions;
using System.Web;

namespace Light.Utility
{
   public static class ReflectionHelper
    {
        /// <summary>
        /// 指定类型查找某属性特性[DescriptionAttribute]描述，若没有则返回空
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
       public static string GetPropertyDescription<T>(string propertyName)
        {
            // Throws TypeLoadException through GetPropertyAttribute when T has no public property
            // of that name. Returns an empty string when the property exists but carries no
            // DescriptionAttribute.
            return GetPropertyAttribute<T, DescriptionAttribute>(propertyName,"Description");
        }
       /// <summary>
       /// 指定类型查找某属性特性[DisplayNameAttribute]显示名称，若没有则返回空
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <param name="propertyName"></param>
       /// <returns></returns>
       public static string GetPropertyDisplayName<T>(string propertyName)
       {
           // Same lookup as GetPropertyDescription, reading the DisplayName property of
           // DisplayNameAttribute instead.
           return GetPropertyAttribute<T,DisplayNameAttribute>(propertyName,"DisplayName");
       }

        /// <summary>
        /// 获取指定成员标注的显示名称。
        /// 若不存在则返回缺省返回值；
        /// 若缺省返回值为空则返回空
        /// </summary>
        /// <param name="memberInfo"></param>
        /// <param name="defaultDisplayName"></param>
        /// <returns></returns>
       public static string GetDisplayName(MemberInfo memberInfo, string defaultDisplayName)
       {
           // A null member yields null even when a default is given; the default only applies to a
           // non-null member without the attribute.
           if (memberInfo != null)
           {
               object[] attributes =
                   memberInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
               if (attributes != null && attributes.Length > 0)
               {
                   // Only the first DisplayNameAttribute found is used.
                   return ((DisplayNameAttribute)attributes[0]).DisplayName;
               }
               else if(defaultDisplayName!=null)
               {
                   return defaultDisplayName;
               }
           }
           // Reached for a null member, or for a member without the attribute when
           // defaultDisplayName is null. Callers that want an empty result pass string.Empty, as
           // GetDisplayNames does.
           return null;
       }
       /// <summary>
       /// 获取某枚举类型中指定值的属性描述
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <param name="obj"></param>
       /// <returns></returns>
       public static string GetEnumDescription<T>(T obj)
       {
           // The field is found by comparing its name with obj.ToString(). The result stays empty
           // when that text matches no field, as for an undefined numeric value or a combined
           // flags value such as "A, B", or when the matching field has no DescriptionAttribute.
           string strValue = string.Empty;
           //得到相应类型描述特性类型的自定义属性。
           Type type = typeof(DescriptionAttribute);

           //得到所有带属性FieldInfo
           FieldInfo[] infos = typeof(T).GetFields();

           //遍历FiledInfo
           foreach (FieldInfo info in infos)
           {
               //检测该成员是否是指定枚举值的成员
               if (info.Name == obj.ToString())
               {
                   //获得指定成员的自定义属性
                   object[] objs = info.GetCustomAttributes(type, true);

                   if (objs.Length > 0)
                   {
                       strValue = ((DescriptionAttribute)objs[0]).Description;
                   }
                   // Stops at the first field whose name matches, since no other field can share
                   // it.
                   break;
               }
           }

           return strValue;
       }
       /// <summary>
       /// 获取某枚举类型的枚举值-描述键值对
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <returns></returns>
       public static Dictionary<string, object> GetEnumDescriptions<T>()
       {
           // Keys are the descriptions and values are the members converted to int, e.g. a member
           // A = 1 with description "Alpha" gives "Alpha" → 1.
           Array objs = Enum.GetValues(typeof(T));
           Dictionary<string, object> values = new Dictionary<string, object>();
           
           foreach (T obj in objs)
           {
               // Two members with the same description, or two without one (both giving the empty
               // key), make Dictionary.Add throw ArgumentException.
               values.Add(GetEnumDescription<T>(obj), Convert.ToInt32(obj));
           }

           return values;
       }
       /// <summary>
       /// 指定类型查找某属性特性[TAtrribute]属性[attributeName]值，若没有则返回空
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <typeparam name="TAtrribute"></typeparam>
       /// <param name="propertyName"></param>
       /// <param name="attributeName"></param>
       /// <returns></returns>
       public static string GetPropertyAttribute<T, TAtrribute>(string propertyName, string attributeName)
       {
           string value = string.Empty;
           // Looks up a public property by its exact name on T.
           PropertyInfo info=typeof(T).GetProperty(propertyName);
           if (info==null)
           {
               // Unlike HasAttribute<T, TAttribute>, a missing property throws rather than
               // returning a default.
               throw new TypeLoadException("类型:" + typeof(T).ToString()+" 不存在属性"+propertyName);
           }
           // attributeName names a property of the attribute class, such as "Description". An
           // empty string comes back when the attribute is absent or that property reads null.
           value = GetAttributeValue<TAtrribute>(info, attributeName);

           return value;
       }
       /// <summary>
       /// 获取导入字段
       /// 以属性为索引
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <returns></returns>
       public static Dictionary<string,string> GetImportFields<T>()
       {
           return GetImportFields(typeof(T));
       }
       /// <summary>
       /// 获取导入字段
       /// 以属性为索引
       /// </summary>
       /// <param name="type"></param>
       /// <returns></returns>
       public static Dictionary<string, string> GetImportFields(Type type)
       {
           // Only properties marked with ImportFieldAttribute contribute. Keys are property paths
           // and values are the attribute's Name, e.g. a marked property Buyer whose type has a
           // marked property Name with attribute Name "Client" gives "Buyer.Name" → "Client".
           Dictionary<string, string> fields = new Dictionary<string, string>();
           PropertyInfo[] infos = type.GetProperties();

           foreach (PropertyInfo info in infos)
           {
               Type proType = info.PropertyType;

               //判定是否是导入字段
               object[] fieldAtts = info.GetCustomAttributes(typeof(ImportFieldAttribute), true);
               bool isImportField =fieldAtts!=null&&fieldAtts.Length>0;
               if (!isImportField) continue;

              
               // Property types that are neither enums nor from a module named mscorlib are
               // treated as nested models and expanded recursively, with the property name as
               // prefix. Built-in types, enums, and types such as List<T> whose module is mscorlib
               // fall through to the next checks.
               if (!proType.Module.Name.Contains("mscorlib")&&!proType.IsEnum)
               {
                   Dictionary<string, string> innerFields = GetImportFields(proType);
                   foreach (string pro in innerFields.Keys)
                   {
                       string proName = pro;
                       string proDes = info.Name + "." + proName;
                       fields.Add(proDes, innerFields[proName]);
                   }
                    
               }
               else if (typeof(IList).IsAssignableFrom(proType)&&proType.IsGenericType)
               {
                   // The item type is the first generic argument. Its fields are keyed with "[0]."
                   // so the paths match the first-element form that GetPropertyValue and
                   // SetPropertyValue read.
                   Type itemType=proType.GetGenericArguments()[0];
                   Dictionary<string, string> innerFields = GetImportFields(itemType);
                   foreach (string pro in innerFields.Keys)
                   {
                       string proName = pro;
                       string proDes = info.Name + "[0]." + proName;
                       fields.Add(proDes, innerFields[proName]);
                   }

               }
               else {

                   // A plain marked property maps its own name to the attribute's Name.
                   fields.Add(info.Name, ((ImportFieldAttribute)fieldAtts[0]).Name);
               }
           }

           return fields;
       }
      
       /// <summary>
       /// 获取类型的名称，
       /// 若没有则标注显示名称则默认为类型名称
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <returns></returns>
       public static string GetDisplayName<T>()
       {
         // Falls back to the type's own name when T has no DisplayNameAttribute.
         return GetDisplayName(typeof(T),typeof(T).Name);
       }

       public static string GetDisplayName(this MemberInfo type)
       {
           // Extension form that falls back to the member's own name.
           return GetDisplayName(type, type.Name);
       }
       public static Dictionary<string, string> GetDisplayNames<T>()
       {
           return GetDisplayNames(typeof(T));
       }
       public static Dictionary<string, string> GetDisplayNames(Type type)
       {
           Dictionary<string, string> result = new Dictionary<string, string>();
           PropertyInfo[] properties = type.GetProperties();
           foreach (PropertyInfo property in properties)
           {
               // Passing string.Empty makes properties without DisplayNameAttribute, or with an
               // empty display name, drop out at the next check, so the result holds only named
               // properties.
               string showName=GetDisplayName(property, string.Empty);
               if (!string.IsNullOrEmpty(showName))
               {
                   result.Add(property.Name, showName);
               }
           }
           return result;
       }
       #region 复制
       public static void Copy<TSource,TTarget>(TSource source,TTarget target)
       {
           // Properties are matched between the two types by name only.
           PropertyInfo[] infos=typeof(TSource).GetProperties();
           foreach (PropertyInfo info in infos)
           {
               // Only a readable property whose same-named TTarget property is writable is copied.
               PropertyInfo targetInfo= typeof(TTarget).GetProperty(info.Name);
               if(info.CanRead && targetInfo!=null && targetInfo.CanWrite)
               {
                   // The value itself is assigned, so a reference-typed value ends up shared by
                   // source and target. A mismatched property type makes SetValue throw
                   // ArgumentException.
                   targetInfo.SetValue(target, info.GetValue(source,null));
               }
           }
       }
       #endregion


       #region    设置属性值
       /// <summary>
       /// 对象model中设置属性pName的属性即读取、写入值
       /// </summary>
       /// <param name="model"></param>
       /// <param name="pName"></param>
       /// <param name="value"></param>
       public static void SetPropertyValue(object model, string pName, object value)
       {
           // A null model or an empty path is ignored without error.
           if (model == null||string.IsNullOrEmpty(pName)) return;


           #region 解析子属性赋值
           string[] pro_paths = pName.Split('.');
           int number = pro_paths.Length;

           // For example, with "Buyer.Name" the loop handles "Buyer", then the recursive call sets
           // Name on the resulting object.
           if (number > 1)
           {
               object submodel = model, parentModel = model;

               string lastProName = pName.Split('.')[number - 1];
               for (int i = 0; i < number - 1; i++)
               {
                   string proName = pro_paths[i];
                   if (proName.Contains("[0]"))
                   {
                       // A "[0]" segment resolves to the list property itself, not an element. The
                       // element is picked later, when a one-segment set on the list reaches the
                       // generic-list branch below. A null list makes the rest of the set do
                       // nothing through the null check at the top.
                       parentModel = submodel = GetPropertyValue<object>(submodel, proName.Split('[')[0]);
                   }
                   else
                   {
                       // Gets the current value, or a new instance of the property's type when it
                       // is null. A list parent is read through its first element.
                       submodel = TryGetPropertyValue(parentModel, proName);

                       // Writes the object back so a newly created instance is attached to its
                       // parent before its own members are set. On a list parent this assignment
                       // goes to the list's first item.
                       SetPropertyValue(parentModel, proName, submodel);
                       parentModel = submodel;
                   }
               }
               // The last segment is set with a one-segment call on the object reached.
               SetPropertyValue(submodel, lastProName, value);
           }
           #endregion
           #region 否则直接赋值
           else
           {
               PropertyInfo info = model.GetType().GetProperty(pName);
               if (info != null)
               {
                   Type info_type = info.PropertyType;
                   // An enum property has Enum as its base type. The value's text is passed to
                   // EnumHelper.GetEnum together with the property type.
                   if (info_type.BaseType == typeof(Enum))
                   {
                       info.SetValue(model, EnumHelper.GetEnum(info_type, value.ToString(), default(Enum)), null);
                   }
                   else if (info_type.Module.Name.Contains("mscorlib"))
                   {
                       // Property types from the mscorlib module are converted with
                       // Convert.ChangeType, which uses the current culture; e.g. "12" becomes 12
                       // for an int property.
                       try
                       {
                           // Nullable<T> is unwrapped to T, so "5" converts to 5 for an int?
                           // property; generic collection types are kept as they are.
                           if (info_type.IsGenericType && !typeof(System.Collections.ICollection).IsAssignableFrom(info_type))
                               info_type = System.Nullable.GetUnderlyingType(info_type);

                           // An empty text value leaves a value-type property unchanged instead of
                           // failing to convert; a null value is assigned as it is (null, or the
                           // type's default for a non-nullable property).
                           if(value != null && info_type.IsSubclassOf(typeof(ValueType))&&string.IsNullOrEmpty(value.ToString()))
                           {
                               return;
                           }
                           // A text that cannot be parsed, such as "abc" for an int, raises
                           // FormatException, which passes through unwrapped.
                           info.SetValue(model, value == null ? null : Convert.ChangeType(value, info_type), null);
                       }
                       catch (ArgumentException)
                       {
                           // An ArgumentException from the conversion or from SetValue, as for a
                           // property with no setter, is rethrown with the property's display
                           // name, or pName when it has none.
                           string exinfoName = GetDisplayName(info, pName);
                           throw new ArgumentException(string.Format("属性{0}只读！", exinfoName));
                       }
                       catch (InvalidCastException)
                       {
                           string exinfoName = GetDisplayName(info, pName);
                           // Rethrown naming the column by display name, along with the offending
                           // value and the expected type name.
                           throw new InvalidCastException(string.Format("“{0}”列“{1}”值格式不正确，应为：{2}！", exinfoName, value, info_type.Name));
                       }
                   }
                   else
                   {
                       // A nested model (such as one created for a dotted path) is assigned as it is.
                       info.SetValue(model, value, null);
                   }
               }//动态列添加的结果集
               else if (model is IList && model.GetType().IsGenericType)
               {
                   // A generic list with no property of that name is treated as a result set of
                   // dynamic columns. The value goes to its first item, or to a new item made with
                   // the item type's parameterless constructor and added when the list is empty or
                   // starts with null.
                   IList dynamic_model = model as IList;
                   Type dynamicType = model.GetType().GetGenericArguments()[0];
                   object itemModel = null;
                   if (dynamic_model.Count > 0 && dynamic_model[0] != null)
                   {
                       itemModel = dynamic_model[0];
                   }
                   else
                   {
                       itemModel = Activator.CreateInstance(dynamicType);
                       dynamic_model.Add(itemModel);
                   }
                   SetPropertyValue(itemModel, pName, value);
               }

           }
           #endregion
       }
       /// <summary>
       /// Each key is a path in the form SetPropertyValue accepts, such as the keys from
       /// GetImportFields, and is applied in the dictionary's enumeration order.
       /// </summary>
       public static void SetPropertyValue<T>(T model, Dictionary<string, object> properties_values)
       {
           foreach (string pName in properties_values.Keys)
           {
               SetPropertyValue(model, pName, properties_values[pName]);
           }
              
       }
       #endregion

       #region 反射帮助方法
       /// <summary>
       /// 获取对象属性特性[TAttribute]属性[attributeProperyName]值
       /// </summary>
       /// <param name="info"></param>
       /// <param name="attributeProperyName"></param>
       /// <returns></returns>
       public static string GetAttributeValue<TAttribute>(this MemberInfo info, string attributeProperyName)
       {
           // Empty when the member lacks TAttribute or when the named attribute property reads
           // null.
           string value = string.Empty;
           object[] atts = info.GetCustomAttributes(typeof(TAttribute),true);
           if (atts != null && atts.Length > 0)
           {
               // The attribute instance is read like any model, so attributeProperyName may also
               // be a dotted path. A name matching no property gives null and so an empty result.
               object tempValue=GetPropertyValue<TAttribute>((TAttribute)atts[0], attributeProperyName);
               if (tempValue!=null)
               {
                   value = tempValue.ToString();
               }

              
           }
           return value;
       }
       /// <summary>
       /// 检查条件成员是否存在某特性
       /// </summary>
       /// <typeparam name="TAttribute"></typeparam>
       /// <param name="info"></param>
       /// <returns></returns>
       public static bool HasAttribute<TAttribute>(this MemberInfo info)
       {
           object[] atts = info.GetCustomAttributes(typeof(TAttribute), true);
           return atts != null && atts.Length > 0;
       }
       /// <summary>
       /// 检查类型属性成员是否存在某特性
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <typeparam name="TAttribute"></typeparam>
       /// <param name="propertyName"></param>
       /// <returns></returns>
       public static bool HasAttribute<T, TAttribute>(string propertyName)
       {
           
           PropertyInfo info= typeof(T).GetProperty(propertyName);
           // Returns false for a missing property instead of throwing as GetPropertyAttribute
           // does.
           if (info == null) return false;
           object[] atts = info.GetCustomAttributes(typeof(TAttribute), true);
           return atts != null && atts.Length > 0;
       }
       /// <summary>
       /// 获取类型导入字段名称
       /// 查询导入字段名称约定方法链[特性名称-特性展示名-类型名]
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <returns></returns>
       public static string GetImportField<T>()
       {
           // Empty when T has no ImportFieldAttribute. Otherwise it is the attribute's Name,
           // falling back to the DisplayNameAttribute on T and then to T's own name.
           string fieldName = string.Empty;
           if (HasAttribute<ImportFieldAttribute>(typeof(T)))
           {
               fieldName = GetAttributeValue<ImportFieldAttribute>(typeof(T), "Name");
               if (string.IsNullOrEmpty(fieldName))
               {
                   fieldName = GetDisplayName<T>();
               }
           }

           return fieldName;
       }
       /// <summary>
       /// 获取对象model成员即model[pName]或model[pName][0]的数据
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <param name="model"></param>
       /// <param name="pName"></param>
       /// <returns></returns>
       public static object GetPropertyValue<T>(T model, string pName)
       {
           // A null model or an empty path gives null, which is how a null value midway along a
           // path ends the walk.
           if (model == null || string.IsNullOrEmpty(pName)) return null;
           object value = null;
           #region 解析子属性赋值
           string[] pro_paths = pName.Split('.');
           int number = pro_paths.Length;
           if (number == 1)
           {
               // The runtime type of model is searched, not T, so nested calls with T = object
               // still find the real properties.
               PropertyInfo info = model.GetType().GetProperty(pName);
               if (info != null)
               {
                   value = info.GetValue(model, null);
               }
           }
           else
           {
               object submodel, parentModel = model;

               // For example, "Buyer.Name" sets parentModel to Buyer's value and then reads Name
               // from it; a null Buyer returns null through the check at the top of the nested
               // call.
               string lastProName = pName.Split('.')[number - 1];
               for (int i = 0; i < number - 1; i++)
               {
                   string proName = pro_paths[i];
                   // A "[0]" segment reads the list's first element, so "Items[0].Name" reads Name
                   // of Items[0]. A null or empty list midway makes every later read return null.
                   if (!proName.Contains("[0]"))
                   {
                       submodel = GetPropertyValue<object>(parentModel, proName);

                       parentModel = submodel;
                   }
                   else
                   {
                       IList list = GetPropertyValue<object>(parentModel, proName.Split('[')[0]) as IList;
                       parentModel = list != null && list.Count > 0 ? list[0] : null;
                   }
                   
               }
               value = GetPropertyValue<object>(parentModel, lastProName);

           }
           #endregion
           
           return value;
       }
       /// <summary>
       /// 获取属性集合
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <returns></returns>
       public static IList<string> GetProperties<T>()
       {
           PropertyInfo[] infos = typeof(T).GetProperties();
           List<string> properties = new List<string>();
           foreach (PropertyInfo info in infos)
           {
               properties.Add(info.Name);
           }
           return properties;
       }
       /// <summary>
       /// Unlike GetPropertyValue, a generic list parent is read through its first element. A null
       /// value is replaced by a new instance of the property's type, which needs a parameterless
       /// constructor.
       /// </summary>
       private static object TryGetPropertyValue(object model, string propertyName)
       {
           PropertyInfo info = null;
           object value = null;
           if (model is System.Collections.IList && model.GetType().IsGenericType)
           {
               IList dynamic_model = model as IList;
               if (dynamic_model.Count > 0)
               {
                   info = dynamic_model[0].GetType().GetProperty(propertyName);
                   value = GetPropertyValue<object>(dynamic_model[0], propertyName);
               }
           }
           else
           {
               info = model.GetType().GetProperty(propertyName);
               value = GetPropertyValue<object>(model, propertyName);
           }

           if (value == null)
           {
               value = Activator.CreateInstance(info.PropertyType);
           }
           return value;
       }
       #endregion

       #region
       /// <summary>
       /// 尝试修改值
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <param name="propertyName"></param>
       /// <param name="value"></param>
       /// <returns></returns>
       public static bool TryChangeType<T>(string propertyName, ref object value)
       {
           // value is replaced only after a successful conversion. A missing property, or any
           // exception from Convert.ChangeType, gives false and leaves value as it was.
           bool success = true;
           try
           {
               Type proType = GetPropertyType<T>(propertyName);
               if (proType == null) success = false;
               else value = Convert.ChangeType(value, proType);
           }
           catch
           {
               success = false;
           }
           return success;
       }
       public static Type GetPropertyType<T>(string propertyName)
       {
           PropertyInfo property= typeof(T).GetProperty(propertyName);
           // Null when T has no public property with that name.
           if (property != null) return property.PropertyType;
           return null;
       }
       #endregion
   }
}
