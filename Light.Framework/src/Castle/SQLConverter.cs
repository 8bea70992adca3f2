/*
 * Swaps a default SQL string for a database-specific one. For a given type, it scans that type's
 * assembly for a non-public sealed class with a parameterless constructor that has a public method
 * named Sql_ plus the number. That method must return a string and take the current Database
 * first. The result is cached per assembly, method and argument list in the application cache. On
 * Firebird, or with no number or type, the given sql is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Web;

namespace Light.Framework.Castle {
	public class SQLConverter {
		/// <summary>
		/// 当前数据库类型
		/// </summary>
		private static readonly Database dbms = SQLManager.CreateExecuter(false).DBMS;

		/// <summary>
		/// 联动处理
		/// </summary>
		public static string Replace(Type type, string sql, string num) {
			// Forwards an empty argument list, so the argument part of the cache key is empty.
			return SQLConverter.Replace(type, sql, num, new object[0]);
		}

		/// <summary>
		/// 联动处理
		/// </summary>
		public static string Replace(Type type, string sql, string num, params object[] values) {
			string reval = null;
			if (SQLConverter.dbms != Database.Firebird && !string.IsNullOrEmpty(num) && type != null) {
				// Spaces are dropped, e.g. num "01 2" gives method name Sql_012.
				string methodName = string.Format("Sql_{0}", num.Replace(" ", string.Empty));
				Assembly assembly = type.Assembly;
				StringBuilder cacheKey = new StringBuilder();
				foreach (object value in values) {
					// Each value is written with its length and ended by ';', so ("1", "23") and
					// ("12", "3") get different keys.
					if (value != null)
						cacheKey.Append(value.ToString().Length).Append(':').Append(value.ToString());
					cacheKey.Append(';');
				}
				string assemblyName = assembly.GetName().Name;
				// e.g. assembly App, num "5" and values ("ab", null) give the key
				// "App_Sql_5_2:ab;;".
				string key = string.Format("{0}_{1}_{2}", new Object[] { assemblyName, methodName, cacheKey.ToString() });
				object obj = ServerApplication.Cache.Get(key);
				if (obj == null) {
					//查找数据库匹配类型的Sql生成类
					foreach (Type t in assembly.GetTypes()) {
						//排除对象自身及非sealed类(排除已转换后的代理类)，以及无法创建实例的类（如编译器生成的类、开放泛型类）
						if (t == type || !t.IsClass || !t.IsSealed || t.IsVisible || t.IsAbstract || t.BaseType.BaseType == typeof(Delegate) || t.GetConstructor(Type.EmptyTypes) == null || t.ContainsGenericParameters)
							continue;
						object instance = Activator.CreateInstance(t);
						if (instance == null)
							continue;
						BindingFlags bindingAttr = BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod;
						MethodInfo method;
						try {
							method = t.GetMethod(methodName, bindingAttr);
						} catch (AmbiguousMatchException) {
							// When overloads make the name ambiguous, the lookup is retried with
							// methods declared on t itself only.
							method = t.GetMethod(methodName, bindingAttr | BindingFlags.DeclaredOnly);
						}
						if (method == null || method.IsAbstract || method.ReturnParameter.ParameterType != typeof(string))
							continue;
						ParameterInfo[] p = method.GetParameters();
						if (p.Length <= 0 || p[0].ParameterType != typeof(Database))
							continue;
						List<object> param = new List<object>();
						// The current Database goes first, followed by the caller's values, so a
						// Sql_ method's parameters must follow that order.
						param.Add(SQLConverter.dbms);
						if (values != null && values.Length > 0)
							param.AddRange(values);
						obj = method.Invoke(instance, param.ToArray());
						if (obj != null)
							reval = obj as string;
						// The first type with a matching method ends the scan, even if its method
						// returned null.
						break;
					}
					// On a miss an empty string is cached, so later calls skip the type scan and
					// fall back to their own sql.
					if (reval != null)
						ServerApplication.Cache.Add(key, reval);
					else
						ServerApplication.Cache.Add(key, string.Empty);
				}else {
					reval = obj as string;
				}
			}
			// An empty string, whether cached or generated, also falls back to sql.
			return string.IsNullOrEmpty(reval) ? sql : reval;
		}
	}
}
