/*
 * Runs raw SQL against the database behind the ActiveRecord/NHibernate setup. SQLManager is a
 * static factory: it hands out executers, builds provider connections from configuration, and maps
 * a connection's type namespace to a Database value. SQLExecuter does the work. Every Execute,
 * Fill and Update call first goes through CreateDbCommand, which opens the connection and starts a
 * transaction only when first needed; AttachParameters and then CleanParameterSyntax prepare the
 * command. Any failure sets a rollback flag. Dispose later commits or rolls back, closes a
 * connection it opened itself, and releases the shared NHibernate session once the last executer
 * using it is disposed.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using NHibernate;
using System.Runtime.InteropServices;
using Castle.ActiveRecord;
using Light.Utility;
using Light.Framework.Model;

namespace Light.Framework.Castle
{
	/// <summary>
	/// Static-only entry point; the private constructor keeps it from being instantiated.
	/// </summary>
	public sealed class SQLManager
	{
		private SQLManager()
		{
		}

		/// <summary>
		/// Every CreateExecuter overload returns the private DefaultSQLExecuter. Overloads without
		/// a connection run on the connection of the shared cached NHibernate session; those taking
		/// a connection use it directly. The caller must Dispose the executer so the transaction
		/// ends and, where a session was taken, the shared session count drops.
		/// </summary>
		public static ISQLExecuter CreateExecuter()
		{
			return new DefaultSQLExecuter();
		}

		public static ISQLExecuter CreateExecuter(bool useTransaction)
		{
			return new DefaultSQLExecuter(useTransaction);
		}

		public static ISQLExecuter CreateExecuter(bool useTransaction, IsolationLevel level)
		{
			return new DefaultSQLExecuter(useTransaction, level);
		}

		public static ISQLExecuter CreateExecuter(IDbConnection connection)
		{
			return new DefaultSQLExecuter(connection);
		}

		public static ISQLExecuter CreateExecuter(IDbConnection connection, bool useTransaction)
		{
			return new DefaultSQLExecuter(connection, useTransaction);
		}

		public static ISQLExecuter CreateExecuter(IDbConnection connection, bool useTransaction, IsolationLevel level)
		{
			return new DefaultSQLExecuter(connection, useTransaction, level);
		}

		public static IDbConnection CreateDbConnection(string providerName)
		{
			return CreateDbConnection(providerName, null);
		}

		/// <summary>
		/// Resolves the provider factory by invariant name and returns a connection that is not
		/// opened. A null connection string is assigned as is, so the caller can set it later.
		/// </summary>
		public static IDbConnection CreateDbConnection(string providerName, string dbConnectionString)
		{
			// An empty provider name is rejected up front, because the invariant name is the only
			// way to find the factory.
			if (string.IsNullOrEmpty(providerName)) throw new ArgumentNullException("providerName");

			DbProviderFactory factory = DbProviderFactories.GetFactory(providerName);

			if (factory != null)
			{
				DbConnection connection = factory.CreateConnection();
				connection.ConnectionString = dbConnectionString;
				return connection;
			}
			// Reached only when GetFactory returns null instead of throwing for the given name.
			throw new CustomException("无法使用指定的提供者名称 " + providerName + " 创建 IDbConnection 的实例。");
		}

		public static IDbConnection GetDbConnection()
		{
			return GetDbConnection(null);
		}

		/// <summary>
		/// With a name, reads that named connection-string setting. With a null or empty name,
		/// falls back to the application's default provider and connection string.
		/// </summary>
		public static IDbConnection GetDbConnection(string name)
		{
			String providerName = null;
			String connectionString = null;
			if (!string.IsNullOrEmpty(name))
			{
				var setting = ApplicationSetting.GetConnectionStringSettings(name);
				if (setting != null)
				{
					providerName = setting.ProviderName;
					connectionString = setting.ConnectionString;
				}
			}
            else
            {
                providerName = ApplicationSetting.ProviderName;
                connectionString = ApplicationSetting.ConnectionString;
            }
			// A missing named setting or an empty default provider leaves providerName empty, so
			// the method returns null instead of throwing; callers must check for null.
			if (string.IsNullOrEmpty(providerName)) return null;
			return CreateDbConnection(providerName, connectionString);
		}

		/// <summary>
		/// Infers the DBMS from a substring of the connection type's namespace, tested in the order
		/// shown, so the first match wins. For example, a connection type in System.Data.SqlClient
		/// contains "SqlClient" and gives SqlServer. A null connection or an unmatched namespace
		/// yields MySQL.
		/// </summary>
		public static Database GetDatabase(IDbConnection connection)
		{
			if (connection != null)
			{
				string invariantName = connection.GetType().Namespace;
				if (invariantName.Contains("Firebird")) return Database.Firebird;
				if (invariantName.Contains("Oracle")) return Database.Oracle;
                if (invariantName.Contains("MySql")) return Database.MySQL;
				if (invariantName.Contains("SqlClient")) return Database.SqlServer;
				if (invariantName.Contains("OleDb")) return Database.OleDb;
			}
            return Database.MySQL;
		}

		#region DefaultSQLExecuter 类

		/// <summary>
		/// Concrete subclass that only forwards to the SQLExecuter constructors, since SQLExecuter
		/// is abstract.
		/// </summary>
		private class DefaultSQLExecuter : SQLExecuter
		{
            public DefaultSQLExecuter() : base() { }

            public DefaultSQLExecuter(bool useTransaction) : base(useTransaction) { }

            public DefaultSQLExecuter(bool useTransaction, IsolationLevel level) : base(useTransaction, level) { }

            public DefaultSQLExecuter(IDbConnection connection) : base(connection) { }

            public DefaultSQLExecuter(IDbConnection connection, bool useTransaction) : base(connection, useTransaction) { }

            public DefaultSQLExecuter(IDbConnection connection, bool useTransaction, IsolationLevel level) : base(connection, useTransaction, level) { }
		}

		#endregion
	}

	#region SQLExecuter 类

	/// <summary>
	/// Holds one connection, at most one open transaction and a per-instance parameter cache. State
	/// carries across calls: the first command opens the connection and, when useTransaction is
	/// set, begins the transaction that later commands reuse until TransactionCommit,
	/// TransactionRollback or Dispose.
	/// </summary>
	[ComVisible(false)]
	public abstract class SQLExecuter : ISQLExecuter
	{
		#region 变量
		/// <summary>
		/// Keyed by connection string plus ":" plus SQL text; see CacheParameterSet.
		/// </summary>
		private Hashtable _paramCache = new Hashtable();
        /// <summary>
        /// Set only by the constructors that take no connection; while it is null, Dispose leaves
        /// the shared session count alone.
        /// </summary>
        private ISession _sess = null;
        // 使用共享会话实例的执行者数，最后一个执行者释放时才释放会话
        private static int _sessUsers = 0;
        private IDbTransaction _transaction = null;
        private IsolationLevel _isolationLevel = IsolationLevel.ReadCommitted;
        private bool _useTransaction = false;
        /// <summary>
        /// Set by any failed command so that Dispose rolls back instead of committing; cleared by
        /// TransactionCommit and TransactionRollback.
        /// </summary>
        private bool _mustRollBack = false;
		/// <summary>
		/// True only when this executer opened the connection itself, so Dispose never closes a
		/// connection that was already open when handed in.
		/// </summary>
		private bool _mustCloseConnection = false;
		protected readonly DbProviderFactory Factory = null;
		protected readonly IDbConnection DbConnection = null;
		/// <summary>
		/// -1 leaves the provider's default command timeout in place; any value 0 or above is
		/// copied to each new command.
		/// </summary>
		private int _cmdTimeout = -1;
		#endregion

		#region 属性
		public int Timeout
		{
			get { return _cmdTimeout; }
			set { _cmdTimeout = value; }
		}

		/// <summary>
		/// Recomputed on every read from the connection's namespace via SQLManager.GetDatabase.
		/// </summary>
		public Database DBMS
		{
			get { return SQLManager.GetDatabase(DbConnection); }
		}
        #endregion

		#region 构造函数

		/// <summary>
		/// 获取SQLExecuter的实例
		/// </summary>
		protected SQLExecuter() : this(false)
		{
		}

		/// <summary>
		/// 获取SQLExecuter的实例
		/// </summary>
		/// <param name="useTransaction">是否创建事务</param>
		protected SQLExecuter(bool useTransaction) : this(useTransaction, IsolationLevel.ReadCommitted)
		{
		}

		/// <summary>
		/// 获取SQLExecuter的实例
		/// </summary>
		/// <param name="useTransaction">是否创建事务</param>
		/// <param name="level">指定连接的事务锁定行为</param>
		protected SQLExecuter(bool useTransaction, IsolationLevel level)
		{
            // 获得共享的会话实例
            _sess = ServerApplication.Cache.Get("current_session") as ISession;
            // 如果实例不存在或处于未打开状态
            if (_sess == null || !_sess.IsOpen)
            {
                // 通过 ActiveRecordMediator 获得 SessionFactoryHolder，
                // 然后根据 typeof(ActiveRecordBase) 来寻找 SessionFactory 的注册实例
                _sess = ActiveRecordMediator.GetSessionFactoryHolder()
                                            .GetSessionFactory(typeof(ActiveRecordBase)).OpenSession();
                // Cached only when a new session is opened, so later executers reuse it while it
                // stays open.
                ServerApplication.Cache.Add("current_session", _sess);
            }
            // Counted for every executer built here, whether it opened the session or reused it;
            // Dispose decrements, and the executer that brings the count to zero releases the
            // session.
            System.Threading.Interlocked.Increment(ref _sessUsers);
            DbConnection = _sess.Connection;
			// The connection type's namespace serves as the provider invariant name, so the
			// factory matches the provider behind the session.
			Factory = DbProviderFactories.GetFactory(InvariantName);
			Init(useTransaction, level);
		}

		/// <summary>
		/// 使用已建立的连接创建SQLExecuter对象
		/// </summary>
		/// <param name="connection">已建立的与DBMS连接的IDbConnection实例</param>
		protected SQLExecuter(IDbConnection connection) : this(connection, false)
		{
		}

		/// <summary>
		/// 使用已建立的连接创建SQLExecuter对象
		/// </summary>
		/// <param name="connection">已建立的与DBMS连接的IDbConnection实例</param>
		/// <param name="useTransaction">是否创建事务</param>
		protected SQLExecuter(IDbConnection connection, bool useTransaction) : this(connection, useTransaction, IsolationLevel.ReadCommitted)
		{
		}

		/// <summary>
		/// 使用已建立的连接创建SQLExecuter对象
		/// </summary>
		/// <param name="connection">已建立的与DBMS连接的IDbConnection实例</param>
		/// <param name="useTransaction">是否创建事务</param>
		/// <param name="level">指定连接的事务锁定行为</param>
		protected SQLExecuter(IDbConnection connection, bool useTransaction, IsolationLevel level)
		{
			// Connection supplied by the caller; no session is involved, so _sess stays null and
			// Dispose does not touch the session count.
			DbConnection = connection;
			Factory = DbProviderFactories.GetFactory(InvariantName);
			Init(useTransaction, level);
		}

		/// <summary>
		/// Lets a subclass supply the factory instead of looking it up from the connection's
		/// namespace.
		/// </summary>
		protected SQLExecuter(IDbConnection connection, bool useTransaction, IsolationLevel level, DbProviderFactory factory)
		{
			DbConnection = connection;
			Factory = factory;
			Init(useTransaction, level);
		}

		/// <summary>
		/// Only records the settings; no transaction starts until the first command is created.
		/// </summary>
		private void Init(bool useTransaction, IsolationLevel level)
		{
			_useTransaction = useTransaction;
			_isolationLevel = level;
		}
		#endregion

		#region ISQLExecuter 成员
		/// <summary>
		/// 获取当前连接使用的DbProviderFactory类型名
		/// </summary>
		public string InvariantName
		{
			get { return (DbConnection != null) ? DbConnection.GetType().Namespace : string.Empty; }
		}

		/// <summary>
		/// 获取用于打开 InvariantName 的连接字符串
		/// </summary>
		public string ConnectionString
		{
			get { return (DbConnection != null) ? DbConnection.ConnectionString : string.Empty; }
		}

        /// <summary>
        /// 向指定的 DataTable 中添加或刷新行
        /// </summary>
        /// <param name="datatable">要填充记录的 DataTable</param>
        /// <param name="sql">返回记录的 SQL 语句</param>
        public virtual void FillDatatable(DataTable datatable, string sql)
        {
            FillDatatable(datatable, sql, null);
        }

        /// <summary>
        /// 使用 DataReader 的值向 datatable 添加一行，并选择合适的 RowState 值，以指明在数据源上更新该行所要执行的操作
        /// </summary>
        /// <param name="datatable">要填充记录的 DataTable</param>
        /// <param name="sql">返回记录的 SQL 语句</param>
        /// <param name="commandParameters">执行 SQL 语句参数</param>
        public virtual void FillDatatable(DataTable datatable, string sql, params IDataParameter[] commandParameters)
        {
            if (datatable != null)
            {
                // A DataTable outside any DataSet is wrapped in a new one, because FillDataset
                // fills through a DataSet and maps results to the table by its name.
                if (datatable.DataSet == null) // if table is from singular table query
                {
                    DataSet dataset = new DataSet();
                    dataset.Tables.Add(datatable);
                }
                FillDataset(datatable.DataSet, new string[] { datatable.TableName }, sql, commandParameters);
            }
        }

        /// <summary>
        /// 向指定的 DataTable 中添加或刷新行
        /// </summary>
        /// <param name="tableNames">用于映射 Table1、Table2 等的源表名称(多表)</param>
        /// <param name="sql">返回记录的 SQL 语句</param>
        public virtual void FillDataset(DataSet dataset, string[] tableNames, string sql)
        {
            FillDataset(dataset, tableNames, sql, null);
        }

        /// <summary>
        /// 向指定的 DataTable 中添加或刷新行
        /// </summary>
        /// <param name="tableNames">用于映射 Table1、Table2 等的源表名称(多表)</param>
        /// <param name="sql">返回记录的 SQL 语句</param>
        /// <param name="commandParameters">执行 SQL 语句参数</param>
        public virtual void FillDataset(DataSet dataset, string[] tableNames, string sql, params IDataParameter[] commandParameters)
        {
            // An empty SQL string throws, but a null dataset silently does nothing.
            if (string.IsNullOrEmpty(sql)) throw new ArgumentNullException("sql");

            if (dataset != null)
            {
                // CreateDbCommand opens the connection and enlists the transaction; parameters are
                // attached before the syntax rewrite, so their names are rewritten along with the
                // SQL.
                using (IDbCommand cmd = CreateDbCommand(sql))
                {
                    AttachParameters(cmd, commandParameters);
                    CleanParameterSyntax(cmd);

                    // Create the DataAdapter
                    IDbDataAdapter adapter = CreateDbDataAdapter();
                    adapter.SelectCommand = cmd;
                    // With Ignore, result columns missing from an existing table schema are not
                    // added to it.
                    adapter.MissingSchemaAction = MissingSchemaAction.Ignore;

                    // Add the table mappings specified by the user
                    if (tableNames != null && tableNames.Length > 0)
                    {
                        string tableName = "Table";
                        for (int index = 0; index < tableNames.Length; index++)
                        {
                            if (tableNames[index] == null || tableNames[index].Length == 0)
                            {
                                throw new ArgumentException("The tableNames parameter must contain a list of tables, a value was provided as null or empty string.", "tableNames");
                            }
                            // The adapter names result sets Table, Table1, Table2 and so on. For
                            // example, tableNames {"Orders","Lines"} maps Table to Orders and
                            // Table1 to Lines. A null or empty entry throws ArgumentException.
                            adapter.TableMappings.Add(tableName + (index == 0 ? "" : index.ToString()), tableNames[index]);
                        }
                    }

                    try
                    {
                        // Fill the DataSet
                        adapter.Fill(dataset);
                    }
                    catch (Exception ex)
                    {
                        // Flags the failure so Dispose rolls back, then rethrows.
                        _mustRollBack = true;
                        throw ex;
                    }
                    finally
                    {
                        // IDbDataAdapter is not itself disposable, so the adapter is disposed only
                        // if its concrete type supports it.
                        IDisposable disposableAdapter = adapter as IDisposable;
                        if (disposableAdapter != null)
                        {
                            disposableAdapter.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 使用 SQL 语句进行查询，并返回其第一行的内容
        /// </summary>
		public virtual object[] ExecuteArray(string sql)
		{
			return ExecuteArray(sql, null);
		}

		/// <summary>
		/// 使用 SQL 语句进行查询，并返回其第一行的内容
		/// </summary>
		public virtual object[] ExecuteArray(string sql, params IDataParameter[] commandParameters)
		{
            // Takes only the first row of the first result table, and returns null when there is
            // no table or no row. DBNull items become null; for example, a row (5, DBNull) comes
            // back as {5, null}.
            object[] res = null;
			using (DataTable dt = ExecuteDatatable(sql, commandParameters))
			{
				if (dt != null && dt.Rows.Count != 0)
					res = dt.Rows[0].ItemArray;
			}

			if (res != null && res.Length != 0)
			{
				for (int i = 0; i < res.Length; i++)
				{
					if (res[i] == DBNull.Value)
						res[i] = null;
				}
			}

			return res;
		}

		/// <summary>
		/// 执行指定的 SQL 语句并将其结果以 DataTable 实例返回
		/// </summary>
		public virtual DataTable ExecuteDatatable(string sql)
		{
			return ExecuteDatatable(sql, null);
		}

		/// <summary>
		/// 执行指定的 SQL 语句并将其结果以 DataTable 实例返回
		/// </summary>
		public virtual DataTable ExecuteDatatable(string sql, params IDataParameter[] commandParameters)
		{
            // Returns the first table only; any further result sets are dropped, and null is
            // returned when no table came back.
            DataSet ds = ExecuteDataset(sql, commandParameters);
			if (ds != null && ds.Tables.Count != 0)
				return ds.Tables[0];
			
			return null;
		}

		public virtual DataSet ExecuteDataset(string sql)
		{
			return ExecuteDataset(sql, null);
		}

		public virtual DataSet ExecuteDataset(string sql, params IDataParameter[] commandParameters)
		{
			if (string.IsNullOrEmpty(sql)) throw new ArgumentNullException("sql");

			using (IDbCommand cmd = CreateDbCommand(sql))
			{
				AttachParameters(cmd, commandParameters);
				CleanParameterSyntax(cmd);
				IDbDataAdapter adapter = CreateDbDataAdapter();
				// A new DataSet is filled on each call, so results never merge with earlier ones.
				adapter.SelectCommand = cmd;

				try
				{
					DataSet dataset = new DataSet();
					adapter.Fill(dataset);
					return dataset;
				}
				catch
				{
					// A bare throw keeps the original exception after the rollback flag is set.
					_mustRollBack = true;
					throw;
				}
				finally
				{
					IDisposable disposableAdapter = adapter as IDisposable;
					if (disposableAdapter != null)
					{
						disposableAdapter.Dispose();
					}
				}
			}
		}

		public virtual int ExecuteNonQuery(string sql)
		{
			return ExecuteNonQuery(sql, null);
		}

		public virtual int ExecuteNonQuery(string sql, params IDataParameter[] commandParameters)
		{
			if (string.IsNullOrEmpty(sql)) throw new ArgumentNullException("sql");

			using (IDbCommand cmd = CreateDbCommand(sql))
			{
				AttachParameters(cmd, commandParameters);
				CleanParameterSyntax(cmd);

				try
				{
					// Returns the provider's affected-row count.
					return cmd.ExecuteNonQuery();
				}
				catch
				{
					_mustRollBack = true;
					throw;
				}
			}
		}

		public virtual object ExecuteScalar(string sql)
		{
			return ExecuteScalar(sql, null);
		}

		public virtual object ExecuteScalar(string sql, params IDataParameter[] commandParameters)
		{
			if (string.IsNullOrEmpty(sql)) throw new ArgumentNullException("sql");

			using (IDbCommand cmd = CreateDbCommand(sql))
			{
				AttachParameters(cmd, commandParameters);
				CleanParameterSyntax(cmd);
				
				try
				{
					object retval = cmd.ExecuteScalar();

					// DBNull maps to null, so a null result means either no row or a database
					// NULL.
					if (retval != DBNull.Value)
						return retval;
					else
						return null;
				}
				catch
				{
					_mustRollBack = true;
					throw;
				}
			}
		}

		public virtual IDataReader ExecuteReader(string sql)
		{
			return ExecuteReader(sql, null);
		}

		public virtual IDataReader ExecuteReader(string sql, params IDataParameter[] commandParameters)
		{
			if (string.IsNullOrEmpty(sql)) throw new ArgumentNullException("sql");
			
			// The command is disposed on leaving this block, but the returned reader stays open on
			// the connection; the caller owns it and must close it.
			using (IDbCommand cmd = CreateDbCommand(sql))
			{
				AttachParameters(cmd, commandParameters);
				CleanParameterSyntax(cmd);
				
				IDataReader reader = null;
				try
				{
					reader = cmd.ExecuteReader();
				}
				catch
				{
					_mustRollBack = true;
					throw;
				}
				// Parameters are detached only when all of them are input-only, so output values
				// remain readable.
				ClearDbCommand(cmd);
				return reader;
			}
		}

		/// <summary>
		/// All three SQL statements and the table name are required. Each command gets its own
		/// parameters and is disposed after the update, whether or not it succeeded.
		/// </summary>
		public virtual int UpdateDataset(string insertSql, string deleteSql, string updateSql,
			IDataParameter[] insertParameters, IDataParameter[] deleteParameters, IDataParameter[] updateParameters,
			DataSet dataset, string tableName)
		{
			if (string.IsNullOrEmpty(tableName)) throw new ArgumentNullException("tableName");
			if (string.IsNullOrEmpty(insertSql) || string.IsNullOrEmpty(deleteSql) || string.IsNullOrEmpty(updateSql)) 
				throw new ArgumentNullException("sql");

			IDbCommand insertCmd = CreateDbCommand(insertSql);
			AttachParameters(insertCmd, insertParameters);
			CleanParameterSyntax(insertCmd);

			IDbCommand deleteCmd = CreateDbCommand(deleteSql);
			AttachParameters(deleteCmd, deleteParameters);
			CleanParameterSyntax(deleteCmd);

			IDbCommand updateCmd = CreateDbCommand(updateSql);
			AttachParameters(updateCmd, updateParameters);
			CleanParameterSyntax(updateCmd);

			try
			{
				return UpdateDataset(insertCmd, deleteCmd, updateCmd, dataset, tableName);
			}
			finally
			{
				insertCmd.Dispose();
				deleteCmd.Dispose();
				updateCmd.Dispose();
			}
		}

		public virtual int UpdateDataset(IDbCommand insertCommand, IDbCommand deleteCommand, IDbCommand updateCommand, DataSet dataset, string tableName)
		{
			if (string.IsNullOrEmpty(tableName)) throw new ArgumentNullException("tableName");

			int res = 0;
			// Each call uses a fresh adapter; the commands belong to the caller and are not
			// disposed here.
			IDbDataAdapter adapter = CreateDbDataAdapter();
			adapter.InsertCommand = insertCommand;
			adapter.DeleteCommand = deleteCommand;
			adapter.UpdateCommand = updateCommand;

			try
			{
				// A DbDataAdapter can update a named table directly. Other adapters get a mapping
				// from source name tableName to dataset table "Table" and update the whole
				// dataset.
				if (adapter is DbDataAdapter)
				{
					res = ((DbDataAdapter)adapter).Update(dataset, tableName);
				}
				else
				{
					adapter.TableMappings.Add(tableName, "Table");
					res = adapter.Update(dataset);
				}
				// Marks the table's rows as unchanged after a successful update; the dataset must
				// contain a table under tableName.
				dataset.Tables[tableName].AcceptChanges();
			}
			catch
			{
				_mustRollBack = true;
				throw;
			}
			finally
			{
				IDisposable disposableAdapter = adapter as IDisposable;
				if (disposableAdapter != null)
				{
					disposableAdapter.Dispose();
				}
			}
			return res;
		}

		/// <summary>
		/// Because _transaction is cleared, the next command begins a new transaction when
		/// useTransaction is set. Clearing _mustRollBack means earlier failures no longer force a
		/// rollback in Dispose.
		/// </summary>
		public virtual void TransactionCommit()
		{
			if (_transaction != null) _transaction.Commit();
			_transaction = null;
			_mustRollBack = false;
		}

		/// <summary>
		/// Same reset as TransactionCommit, but the pending work is undone.
		/// </summary>
		public virtual void TransactionRollback()
		{
			if (_transaction != null) _transaction.Rollback();
			_transaction = null;
			_mustRollBack = false;
		}

		public virtual void CacheParameterSet(string sql, params IDataParameter[] commandParameters)
		{
			if (string.IsNullOrEmpty(sql)) throw new ArgumentNullException("sql");

			// Including the connection string in the key keeps the same SQL on different databases
			// apart. An empty parameter array stores null, which GetCachedParameterSet reports as
			// no entry.
			string hashKey = DbConnection.ConnectionString + ":" + sql;
			if (commandParameters.Length != 0) _paramCache[hashKey] = commandParameters;
			else _paramCache[hashKey] = null;
		}

		public virtual IDataParameter[] GetCachedParameterSet(string sql)
		{
			if (string.IsNullOrEmpty(sql)) throw new ArgumentNullException("sql");

			string hashKey = DbConnection.ConnectionString + ":" + sql;
			IDataParameter[] parmArray = _paramCache[hashKey] as IDataParameter[];
			if (parmArray != null)
			{
				IDataParameter[] clonedParameters = new IDataParameter[parmArray.Length];
				for (int i = 0, j = parmArray.Length; i < j; i++)
				{
					// Each cached parameter is cloned so callers can set values without changing
					// the cached set; every cached parameter must implement ICloneable or the cast
					// throws.
					clonedParameters[i] = (IDataParameter)((ICloneable)parmArray[i]).Clone();
				}
				return clonedParameters;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 创建参数
		/// </summary>
		public virtual IDbDataParameter CreateParameter()
		{
			// Builds a one-element array through CreateParameter(int) and returns its only item.
			IDbDataParameter[] parame = CreateParameter(1);
			return parame[0];
		}

		/// <summary>
		/// 创建参数并单一使用
		/// </summary>
		public virtual IDbDataParameter CreateParameter(string name, object value)
		{
			IDbDataParameter parame = CreateParameter();
            SetParameter(parame, name, value);
            return parame;
		}

        public void SetParameter(IDataParameter parame, string name, object value)
        {
            parame.ParameterName = name;
            // Oracle parameters are recognised by type name. A Guid is sent as its string form
            // with AnsiStringFixedLength, and an empty string becomes a single space. Other
            // providers get the value unchanged.
            if (parame.GetType().Name == "OracleParameter")
            {
                if (value is Guid)
                {
                    parame.DbType = DbType.AnsiStringFixedLength;
                    parame.Value = value.ToString();
                }
                else if (value is string && ((string)value).Length == 0)
                {
                    parame.Value = new String(' ', 1);
                }
                else
                {
                    parame.Value = value;
                }
            }
            else
            {
                parame.Value = value;
            }
        }

		/// <summary>
		/// 创一组参数
		/// </summary>
		public virtual IDbDataParameter[] CreateParameter(int size)
		{
			// Zero or a negative size throws; otherwise each element is a new provider parameter
			// from the factory.
			if (size <= 0) throw new ArgumentException("size");

			IDbDataParameter[] parame = new IDbDataParameter[size];
			for (int i = 0; i < size; i++)
				parame[i] = Factory.CreateParameter();

			return parame;
		}

		private IDbDataAdapter CreateDbDataAdapter()
		{
			return Factory.CreateDataAdapter();
		}

		private IDbCommand CreateDbCommand(string sql)
		{
			// The connection is opened if closed and the transaction begun on first use, in an
			// order that depends on the DBMS. Other databases open the connection before the
			// transaction step; Oracle opens it after.
			IDbCommand cmd = DbConnection.CreateCommand();
			if (_cmdTimeout >= 0) cmd.CommandTimeout = _cmdTimeout;            
			if (DBMS != Database.Oracle)
            {
                OpenConn();
            }
            if (_useTransaction)
            {
                // One transaction per executer; later commands join it until a commit or rollback
                // clears it.
                if (_transaction == null)
                {
                    _transaction = DbConnection.BeginTransaction(_isolationLevel);
                }
                cmd.Transaction = _transaction;
            }
            if (DBMS == Database.Oracle)
            {
                OpenConn();
            }
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = sql;
			return cmd;
		}

		private void OpenConn()
		{
			// Only a closed connection is opened, and only then is it marked for closing in
			// Dispose.
			if (DbConnection.State == ConnectionState.Closed)
			{
				DbConnection.Open();
				_mustCloseConnection = true;
			}
		}

		protected virtual void ClearDbCommand(IDbCommand cmd)
		{
			// Any Output, InputOutput or ReturnValue parameter keeps the whole collection
			// attached.
			bool cleanParameters = true;
			foreach (IDataParameter parameter in cmd.Parameters)
			{
				// Check for "ref" or "out", but not the opposite
				if (parameter.Direction != ParameterDirection.Input)
				{
					cleanParameters = false;
					break;
				}
			}

			if (cleanParameters)
			{
				cmd.Parameters.Clear();
			}
		}

		protected virtual void CleanParameterSyntax(IDbCommand cmd)
		{
			if(cmd.CommandType == CommandType.Text)
			{
				string cmdName = cmd.GetType().Name;
				switch (cmdName)
                {
					case "SqlCommand":
                        break;
					case "OracleCommand":
						cmd.CommandText = cmd.CommandText.Replace("@", ":");
						if (cmd.Parameters.Count>0)
						{
							foreach (IDataParameter param in cmd.Parameters)
							{
								param.ParameterName = param.ParameterName.Replace("@", ":");
							}
						}
						break;
					default:
						break;
				}
			}
		}

		private void AttachParameters(IDbCommand cmd, IDataParameter[] commandParameters)
		{
			// A null value is replaced by DBNull.Value; any other value goes through SetParameter
			// again for the Oracle adjustments. A parameter whose name already exists on the
			// command replaces that entry instead of adding a duplicate.
			if (commandParameters != null && commandParameters.Length != 0)
			{
				for (int i = 0; i < commandParameters.Length; i++)
				{
					IDataParameter param = commandParameters[i];
					if (param != null && param.Value == null)
						param.Value = DBNull.Value;
					else
						SetParameter(param, param.ParameterName, param.Value);
					if (cmd.Parameters.Contains(param.ParameterName))
                        cmd.Parameters[param.ParameterName] = param;
                    else
                        cmd.Parameters.Add(param);
				}
			}
		}

		/// <summary>
		/// A null array gives an empty T array.
		/// </summary>
		public static T[] ConvertAll<T>(object[] array)
		{
			if (array == null) return new T[0];
			return Array.ConvertAll<object, T>(array, ObjectConverter<T>);
		}

		/// <summary>
		/// Null elements become default(T). Others are cast directly, so a boxed value must already
		/// be of type T; for example, a boxed int cast to long throws InvalidCastException.
		/// </summary>
		private static T ObjectConverter<T>(object input)
		{
			if (input != null) return (T)input;
			return default(T);
		}

		/// <summary>
		/// Chooses a conversion from a .NET type name.
		/// </summary>
		public static object ConvertValue(string value, string type)
		{
			object val = null;
			if (value != null)
			{
				if (!string.IsNullOrEmpty(type))
				{
					// Only the part after the last dot counts, compared in lower case. For
					// example, "System.Int32" becomes "int32", and Convert.ToInt32("42") gives 42.
					int index = type.LastIndexOf('.');
					if (index != -1 && index < type.Length)
						type = type.Substring(index + 1);
					type = type.ToLower();
				}

				try
				{
					switch (type)
					{
                        case "int16":
                            val = Convert.ToInt16(value);
                            break;
                        case "uint16":
                            val = Convert.ToUInt16(value);
                            break;
						case "int32":
							val = Convert.ToInt32(value);
							break;
						case "uint32":
							val = Convert.ToUInt32(value);
							break;
						case "int64":
							val = Convert.ToInt64(value);
							break;
						case "uint64":
							val = Convert.ToUInt64(value);
							break;
						case "boolean":
							val = Convert.ToBoolean(value);
							break;
						case "datetime":
							val = Convert.ToDateTime(value);
							break;
						case "double":
							val = Convert.ToDouble(value);
							break;
						case "single":
							val = Convert.ToSingle(value);
							break;
						case "decimal":
							val = Convert.ToDecimal(value);
							break;
						// An unknown, null or empty type returns the string itself; a null value
						// returns null before this switch.
						default:
							val = value.ToString();
							break;
					}
				}
				catch (InvalidCastException) { }
			}
			return val;
		}
		#endregion

		#region IDisposable 成员

        /// <summary>
        /// Ends the transaction: it rolls back if any command failed since the last commit or
        /// rollback, otherwise it commits. The transaction is disposed either way.
        /// </summary>
        public virtual void Dispose()
        {
            _paramCache.Clear();
            try
            {
                if (_transaction != null)
                {
                    try
                    {
                        if (_mustRollBack)
                        {
                            _transaction.Rollback();
                        }
                        else
                        {
                            _transaction.Commit();
                        }
                    }
                    finally
                    {
                        _transaction.Dispose();
                    }
                }
                // Closes the connection only if this executer opened it.
                if (DbConnection != null && _mustCloseConnection)
                {
                    if (DbConnection.State != ConnectionState.Closed)
                    {
                        DbConnection.Close();
                    }
                }
                if (Factory != null && Factory is IDisposable)
                {
                    ((IDisposable)Factory).Dispose();
                }
            }
            finally
            {
                // The finally lowers the shared session count even if commit or close throws. Only
                // executers that took the shared session decrement it, and the one that brings the
                // count to zero releases the session.
                if (_sess != null && System.Threading.Interlocked.Decrement(ref _sessUsers) == 0)
                {
                    // 最后一个执行者将会话实例在会话提供者中释放
                    ActiveRecordMediator.GetSessionFactoryHolder().ReleaseSession(_sess);
                }
            }
        }
        #endregion

        #region IsDb
        
        /// <summary>
        /// Compares against DBMS, which is derived from the connection's namespace each time.
        /// </summary>
        public bool IsDb(Database db)
        {
            return (db == this.DBMS);
        }
        #endregion
	}

	#endregion

}
