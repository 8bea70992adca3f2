/*
 * IDbHelper whose connections come from SQLManager.GetDbConnection.
 */
using System.Data;
using Light.Framework.Castle;
using Light.Framework.Contract;

namespace Light.Framework.DbHelper
{
    /// <summary>
    /// DbType 为 MySQL 时的连接，来自配置的默认连接
    /// </summary>
    public class MySQLSqlHelper : IDbHelper
    {
        private IDbConnection connection;

        public IDbConnection CreateDbConnection()
        {
            return SQLManager.GetDbConnection();
        }

        public IDbConnection Connection
        {
            // Fills the field on first read and returns that same connection on later reads, while
            // CreateDbConnection asks SQLManager again on every call.
            get
            {
                if (connection == null)
                {
                    connection = CreateDbConnection();
                }
                return connection;
            }
        }
    }
}
