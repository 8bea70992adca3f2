/*
 * Holds database plumbing shared through static fields: the database type read from the DbType app
 * setting, a helper chosen by that type, a connection, and a provider factory found from the
 * connection's namespace. The factory is used to create data parameters. SetParameter adjusts
 * values for Oracle parameters. The helper and connection are created lazily on first use.
 * Constructing any executer creates the connection if it is still missing and looks up the factory
 * again.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using DbLinq.Data.Linq;
using Light.Framework.Castle;
using Light.Framework.Contract;

namespace Light.Framework {
	public abstract class SQLExecuter {
		private static IDbHelper _SQLHelper = null;
		private static DbProviderFactory _Factory = null;
		private static IDbConnection _DbConnection = null;

		public static IDbHelper SQLHelper {
			get {
				// Created on first access and reused. If no type of that name exists in this
				// assembly or it is not an IDbHelper, null is stored, and creation is tried again
				// on the next access.
				if (_SQLHelper == null) {
					// The helper class is created from this assembly by its name, e.g. DbType MySQL
					// gives Light.Framework.DbHelper.MySQLSqlHelper.
					String fullName = "Light.Framework.DbHelper." + SQLExecuter.Database.ToString() + "SqlHelper";
					_SQLHelper = typeof(SQLExecuter).Assembly.CreateInstance(fullName) as IDbHelper;
				}
				return _SQLHelper;
			}
		}

		public SQLExecuter() {
			// The connection is shared by all instances and made once, while the factory is looked
			// up again on every construction.
			if (_DbConnection == null) {
				_DbConnection = SQLHelper.CreateDbConnection();
			}

			_Factory = DbProviderFactories.GetFactory(ProviderInvariantName);
		}
		private static DataContext _DataContext;
		public static DataContext DataContext
		{
			get { return _DataContext; }
			set { _DataContext = value; }
		}

		/// <summary>
		/// 取得provider
		/// </summary>
		public static String ProviderInvariantName {
			get {
				// With no executer built yet, the helper's Connection becomes the shared
				// connection.
				if (_DbConnection == null)
					_DbConnection = SQLHelper.Connection;
				// The namespace of the connection type serves as the provider invariant name, e.g.
				// a connection in System.Data.SqlClient gives "System.Data.SqlClient".
				return _DbConnection.GetType().Namespace;
			}
		}

		/// <summary>
		/// 获取数据库类型
		/// </summary>
		public static Light.Framework.Castle.Database Database {
			get {
				// Firebird is returned when the setting is missing, empty or matches no known
				// name. Matching ignores case and surrounding spaces, e.g. " mysql " gives MySQL.
				// The setting is read again on every call.
				Database dbType = Database.Firebird;
				String dbTypeSetting = System.Configuration.ConfigurationManager.AppSettings["DbType"];
				if (String.IsNullOrEmpty(dbTypeSetting))
					return dbType;
				dbTypeSetting = dbTypeSetting.ToUpper().Trim();
				if (Database.Firebird.ToString().ToUpper() == dbTypeSetting) {
					dbType = Database.Firebird;
				}else if (Database.MySQL.ToString().ToUpper() == dbTypeSetting) {
					dbType = Database.MySQL;
				}else if (Database.SqlServer.ToString().ToUpper() == dbTypeSetting) {
					dbType = Database.SqlServer;
				} else if (Database.Oracle.ToString().ToUpper() == dbTypeSetting) {
					dbType = Database.Oracle;
				}
				return dbType;
			}
		}

		/// <summary>
		/// 得到IDbDataParameter参数的方法
		/// </summary>
		public static IDbDataParameter CreateParameter() {
			// Delegates to the array overload with size 1 and takes its only element.
			IDbDataParameter[] para = CreateParameter(1);
			return para[0];
		}

		/// <summary>
		/// 得到IDbDataParameter参数的方法
		/// </summary>
		public static IDbDataParameter CreateParameter(string name, object value) {
			IDbDataParameter parameter = CreateParameter();
			SetParameter(parameter, name, value);
			return parameter;
		}

		/// <summary>
		/// 设置DataParameter参数
		/// </summary>
		public static void SetParameter(IDataParameter parame,string name,object value) {
			parame.ParameterName = name;
			// Oracle parameters are recognised by type name alone. A Guid is sent as its string
			// form with a fixed-length ANSI type, and an empty string is replaced by one space.
			if (parame.GetType().Name == "OracleParameter") {
				if (value is Guid) {
					parame.DbType = System.Data.DbType.AnsiStringFixedLength;
					parame.Value = value.ToString();
				} else if ((value is string) && (((string)value).Length == 0)) {
					parame.Value = new string(' ', 1);
				} else {
					parame.Value = value;
				}
			} else {
				parame.Value = value;
			}
		}

		/// <summary>
		/// 得到IDbDataParameter参数的方法
		/// </summary>
		public static IDbDataParameter[] CreateParameter(int size) {
			// Zero or negative sizes throw, e.g. size 0 gives the message "size:0".
			if (!(size > 0))
				throw new ArgumentException("size:" + size);
			// Finds the factory lazily when no executer has been constructed yet.
			if (_Factory == null)
				_Factory = DbProviderFactories.GetFactory(ProviderInvariantName);
			IDbDataParameter[] reval = new IDbDataParameter[size];
			for (int i = 0; i < size; i++) {
				reval[i] = _Factory.CreateParameter();
			}
			return reval;
		}
	}
}
