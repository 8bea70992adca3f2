/*
 * Supplies database connections; MySQLSqlHelper implements it with a cached Connection.
 */
using System.Data;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 按数据库类型提供连接
    /// </summary>
    public interface IDbHelper
    {
        IDbConnection CreateDbConnection();

        IDbConnection Connection { get; }
    }
}
