/*
 * Contract for running raw SQL alongside ActiveRecord. Each query shape comes in a plain form and
 * a params form that takes IDataParameter values: filling an existing table or set, or returning
 * an array, table, set, scalar, reader or affected-row count. It also covers pushing DataSet
 * changes back through insert, delete and update statements, committing or rolling back, caching
 * parameter sets and building parameters. An instance is IDisposable and belongs in a using block.
 */
using System;
using System.Data;

namespace Light.Framework.Castle
{
    /// <summary>
    /// 执行 SQL 语句
    /// </summary>
    public interface ISQLExecuter : IDisposable
    {
        int Timeout { get; set; }

        Database DBMS { get; }

        string InvariantName { get; }

        string ConnectionString { get; }

        void FillDatatable(DataTable datatable, string sql);

        void FillDatatable(DataTable datatable, string sql, params IDataParameter[] commandParameters);

        /// <summary>
        /// tableNames names the DataSet tables that the query's results fill.
        /// </summary>
        void FillDataset(DataSet dataset, string[] tableNames, string sql);

        void FillDataset(DataSet dataset, string[] tableNames, string sql, params IDataParameter[] commandParameters);

        object[] ExecuteArray(string sql);

        object[] ExecuteArray(string sql, params IDataParameter[] commandParameters);

        DataTable ExecuteDatatable(string sql);

        DataTable ExecuteDatatable(string sql, params IDataParameter[] commandParameters);

        DataSet ExecuteDataset(string sql);

        DataSet ExecuteDataset(string sql, params IDataParameter[] commandParameters);

        int ExecuteNonQuery(string sql);

        int ExecuteNonQuery(string sql, params IDataParameter[] commandParameters);

        object ExecuteScalar(string sql);

        object ExecuteScalar(string sql, params IDataParameter[] commandParameters);

        IDataReader ExecuteReader(string sql);

        IDataReader ExecuteReader(string sql, params IDataParameter[] commandParameters);

        int UpdateDataset(string insertSql, string deleteSql, string updateSql,
            IDataParameter[] insertParameters, IDataParameter[] deleteParameters, IDataParameter[] updateParameters,
            DataSet dataset, string tableName);

        int UpdateDataset(IDbCommand insertCommand, IDbCommand deleteCommand, IDbCommand updateCommand, DataSet dataset, string tableName);

        void TransactionCommit();

        void TransactionRollback();

        /// <summary>
        /// Cached parameter sets are keyed by the SQL text passed here and read back with
        /// GetCachedParameterSet using the same text.
        /// </summary>
        void CacheParameterSet(string sql, params IDataParameter[] commandParameters);

        IDataParameter[] GetCachedParameterSet(string sql);

        IDbDataParameter CreateParameter();

        IDbDataParameter CreateParameter(string name, object value);

        IDbDataParameter[] CreateParameter(int size);

        void SetParameter(IDataParameter parame, string name, object value);

        bool IsDb(Database db);
    }
}
