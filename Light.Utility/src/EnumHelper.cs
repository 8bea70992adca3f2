/*
 * Converts between enum values, their names or numbers as text, and the text of
 * DescriptionAttribute (or a subclass) on each member. GetEnumDesc<T> is the core reader: it finds
 * the member's field by name and joins the matching attribute descriptions. GetEnum parses input
 * by name, then by number, then by matching a description. The GetEnumDescs family builds lists,
 * or dictionaries from description to number, for binding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;

namespace Light.Utility {
	/// <summary>
	/// 枚举 辅助类
	/// </summary>
	public class EnumHelper {
		/// <summary>
		/// 将枚举名称或者枚举值（转换过后的string类型）转换为枚举，不存在则返回null
		/// </summary>
		/// <param name="enumType">枚举类型，typeof(T)</param>
		/// <param name="enumName_OR_enumValue">枚举名称 或者 枚举对应的值</param>
		public static Enum GetEnum(Type enumType, string enumName_OR_enumValue) {
			return GetEnum(enumType, enumName_OR_enumValue, null);
		}
		/// <summary>
		/// 将枚举名称或者枚举值（转换过后的string类型）转换为枚举，不存在则返回要设置的默认值
		/// </summary>
		/// <param name="enumType">枚举类型，typeof(T)</param>
		/// <param name="enumName_OR_enumValue">枚举名称 或者 枚举值</param>
		/// <param name="defaultValue">默认枚举值</param>
		public static Enum GetEnum(Type enumType, string enumName_OR_enumValue, Enum defaultValue) {
			// A non-enum type returns defaultValue instead of throwing; a null input string
			// reaches Enum.IsDefined, which throws.
			if( !enumType.IsEnum ) {
				return defaultValue;
			}
			int enumV = -1;
            ////如果枚举名称存在的话，则取出枚举名称的值返回
			if( Enum.IsDefined(enumType, enumName_OR_enumValue) ) {
				return (Enum) Enum.Parse(enumType, enumName_OR_enumValue);
			} else if( int.TryParse(enumName_OR_enumValue, out enumV) && Enum.IsDefined(enumType, Enum.ToObject(enumType, enumV)) ) { ///判断数字是否存在与枚举名称中
				return (Enum) Enum.Parse(enumType, enumName_OR_enumValue);
			} else {
				///自动取出是否存在对应的枚举值（根据提供的值）
				IList enumVals = EnumHelper.GetEnumDescs(enumType, false);
				foreach( KeyValuePair<object, string> kvp in enumVals ) {
					if( kvp.Value == enumName_OR_enumValue.Trim() )
						return (Enum) kvp.Key;
				}
			}			
			return defaultValue;
		}

		/// <summary>
		/// 将枚举名称或者枚举值（转换过后的string类型）转换为枚举，不存在则返回要设置的默认值
		/// </summary>
		/// <typeparam name="T">所属的枚举类型</typeparam>
		/// <param name="enumName_OR_enumValue">枚举名称 或者 枚举值</param>
		/// <param name="defaultValue">默认枚举值</param>
		public static Enum GetEnum<T>(string enumName_OR_enumValue, Enum defaultValue) {
			return GetEnum(typeof(T), enumName_OR_enumValue, defaultValue);
		}

		/// <summary>
		/// 判断某个枚举类型是否定义了给定名称或值的枚举
		/// </summary>
		/// <param name="enumType">枚举类型</param>
		/// <param name="obj">枚举值</param>
		public static bool IsDefined(Type enumType, object obj) {
			// A numeric input is tested as an int value; anything else goes to Enum.IsDefined
			// unchanged, so a string is matched against names.
			if( StringHelper.IsNumeric(obj)
				&& Enum.IsDefined(enumType, int.Parse(obj.ToString())) )
				return true;
			else
				return Enum.IsDefined(enumType, obj);
		}

		/// <summary>
		/// 判断某个枚举类型是否定义了给定名称或值的枚举
		/// </summary>
		/// <typeparam name="T">枚举类型</typeparam>
		public static bool IsDefined<T>(object obj) {
			if( StringHelper.IsNumeric(obj)
				&& Enum.IsDefined(typeof(T), int.Parse(obj.ToString())) )
				return true;
			else
				return Enum.IsDefined(typeof(T), obj);
		}
		/// <summary>
		/// 获取枚举的描叙
		/// </summary>
		/// <param name="enumName"></param>
		/// <returns></returns>
		public static string GetEnumDesc(Enum enumName) {
			return GetEnumDesc<DescriptionAttribute>(enumName);
		}

		/// <summary>
		/// 获取枚举的描叙
		/// </summary>
		/// <param name="enumName"></param>
		/// <param name="isOnly">是否仅返回自定义属性的第一个值Description的值</param>
		/// <returns></returns>
		public static string GetEnumDesc(Enum enumName, bool isOnly) {
			return GetEnumDesc<DescriptionAttribute>(enumName, isOnly);
		}

		/// <summary>
		/// 获取枚举泛型类自定义属性的值
		/// </summary>
		/// <typeparam name="T">类似DescriptionAttribute的类</typeparam>
		public static string GetEnumDesc<T>(Enum enumName) where T : DescriptionAttribute {
			return GetEnumDesc<T>(enumName, true);
		}

		/// <summary>
		/// 获取枚举泛型类自定义属性的值
		/// </summary>
		/// <typeparam name="T">类似DescriptionAttribute的类</typeparam>
		/// <param name="isOnly">是否仅返回指定自定义属性的第一个值</param>
		public static string GetEnumDesc<T>(Enum enumName, bool isOnly) where T : DescriptionAttribute {
			// Looks up the member's field by its name. An undefined value's ToString is its
			// number, no field has that name, and the result is "UnKnow".
			FieldInfo fd = enumName.GetType().GetField(enumName.ToString());
			if( fd == null )
				return "UnKnow";
			T[] attrs = fd.GetCustomAttributes(typeof(T), false) as T[];
			// A member without any matching attribute is described by its name.
			if( attrs.Length == 0 )
				return enumName.ToString();
			StringBuilder sb = new StringBuilder();
			string defaultV = string.Empty;
			foreach( T attr in attrs ) {
				if( isOnly ) {
					// With isOnly, only attributes whose exact type is T are joined; subclass
					// attributes are skipped, but the last one is kept as a fallback. For example,
					// two DescriptionAttribute texts "A" and "B" give "A|B".
					if( typeof(T) != attr.GetType() ) {
						defaultV = attr.Description;
						continue;
					}
				}
				sb.Append("|" + attr.Description);
			}
			///移除第一个分隔符(显示多个Description就不好显示，所以移除第一个分隔符)
			if( sb.Length > 0 )
				sb.Remove(0, 1);
			else if( !string.IsNullOrEmpty(defaultV) )
				sb.Append(defaultV);
			else
				sb.Append(enumName.ToString());
			return sb.ToString();
		}

		/// <summary>
		/// 将枚举对应的描叙返回成List类型
		/// </summary>
		/// <param name="isOnly">是否仅返回自定义属性的第一个值Description的值</param>
		private static IList GetEnumDescs(Type enumType, bool isOnly) {
			return GetEumnDescs<DescriptionAttribute>(enumType, isOnly);
		}

		/// <summary>
		/// 将枚举对应的描叙返回成List类型
		/// </summary>
		/// <typeparam name="T">类似DescriptionAttribute的类</typeparam>
		public static IList GetEumnDescs<T>(Type enumType) where T : DescriptionAttribute {
			return GetEumnDescs<T>(enumType, true);
		}

		/// <summary>
		/// 将枚举对应的描叙返回成List类型
		/// 如果指定，值只返回自定义属性 泛型中(T)声明类型对应的内容（只有一个值）
		/// </summary>
		/// <typeparam name="T">类似DescriptionAttribute的类</typeparam>
		/// <param name="isOnly">是否仅返回自定义属性的第一个值Description的值</param>
		public static IList GetEumnDescs<T>(Type enumType, bool isOnly) where T : DescriptionAttribute {
			return GetEumnDescs<T>(enumType, isOnly, false);
		}

		/// <summary>
		/// 将枚举对应的描叙返回成List类型
		/// </summary>		
		private static IList GetEumnDescs<T>(Type enumType, bool isOnly, bool onlyDesc) where T : DescriptionAttribute {
			// A null or non-enum type yields null, not an empty list.
			if( enumType == null ) return null;
			if( !enumType.IsEnum ) return null;
			ArrayList list = new ArrayList();
			Array array = Enum.GetValues(enumType);
			foreach( Enum printE in array ) {
				// onlyDesc selects plain description strings. Otherwise each item is a
				// KeyValuePair of the boxed enum value and its description, the shape that GetEnum
				// iterates.
				if( onlyDesc )
					list.Add(GetEnumDesc<T>(printE, isOnly));
				else {
					// Re-parses the member from its own name, which yields the same value boxed as
					// the enum type.
					list.Add(new KeyValuePair<object, string>(Enum.Parse(printE.GetType()
																	, printE.ToString())
												, GetEnumDesc<T>(printE, isOnly)));
				}
			}
			return list;
		}

		/// <summary>
		/// 所有的枚举描叙(Text=值的描叙,Value=枚举的值)
		/// </summary>
		public static Dictionary<string, int> GetEnumDescs<T>() {
			return GetEnumDescsExcept<T>(null);
		}

		/// <summary>
		/// 所有的枚举描叙(Key=值的描叙,Value=枚举的值)
		/// </summary>
		public static IList<KeyValuePair<string, int>> GetEnumDescsToList<T>() {
			Dictionary<string, int> itemList = GetEnumDescs<T>();
			List<KeyValuePair<string, int>> retList = new List<KeyValuePair<string, int>>();
			foreach( string key in itemList.Keys ) {
				retList.Add(new KeyValuePair<string, int>(key, itemList[key]));
			}
			return retList;
		}


		/// <summary>
		/// 枚举描叙(Text=值的描叙,Value=枚举的值)
		/// </summary>
		/// <typeparam name="T">类型</typeparam>
		/// <param name="itemsExcept">该类型枚举中需要排除在外的项</param>
		public static Dictionary<string, int> GetEnumDescsExcept<T>(params Enum[] itemsExcept) {
			Type enumType = typeof(T);
			if( enumType == null ) return null;
			if( !enumType.IsEnum ) return null;
			Dictionary<string, int> list = new Dictionary<string, int>();
			Array array = Enum.GetValues(enumType);
			List<Enum> itemsIgnore = new List<Enum>();
			// GetEnumDescs passes null here, so this check is what lets it list every member.
			if( itemsExcept != null ) {
				itemsIgnore.AddRange(itemsExcept);
			}
			foreach( Enum printE in array ) {
				// List.Contains compares boxed values with Equals, so an excluded item matches
				// only if it has the same enum type.
				if( itemsIgnore.Contains(printE) ) continue;
				string desc = GetEnumDesc(printE);
				int value = Convert.ToInt32(printE);
				// Keyed by description, so members that share a description collapse to one entry,
				// and the later one's number wins.
				list[desc] = value;
			}
			return list;
		}

		/// <summary>
		/// 枚举的所有描叙,仅仅包含指定项
		/// </summary>
		/// <param name="itemsInclude">需要包含的项</param>
		public static Dictionary<string, int> GetEnumDescsInclude(params Enum[] itemsInclude) {
			Dictionary<string, int> list = new Dictionary<string, int>();
			foreach( Enum printE in itemsInclude ) {
				string desc = GetEnumDesc(printE);
				int value = Convert.ToInt32(printE);
				// Add throws ArgumentException on a repeated description, including when the same
				// item is passed twice.
				list.Add(desc, value);
			}
			return list;
		}
	}
}
