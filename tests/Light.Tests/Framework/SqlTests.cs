/*
 * Tests the ADO.NET helpers against MySQL through the MySqlConnector provider: executers on
 * default, named and explicit connections, transactions, DataSet updates, parameter caching, value
 * conversion, SQLConverter's statement lookup and cache, and the static settings-based
 * Light.Framework.SQLExecuter. Each test instance creates its own table in the constructor, and
 * Dispose, which xUnit calls after each test, drops it, so rows never carry over between tests.
 * Rows counts through a fresh executer to see what earlier executers left committed.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Light.Framework.Castle;
using Light.Framework.DbHelper;
using Xunit;

namespace Light.Tests.Framework
{
    /// <summary>Supplies database-specific statements to SQLConverter (a sealed non-public class of the caller's assembly).</summary>
    internal sealed class NoteSql
    {
        public string Sql_01(Database db, string table)
        {
            // Only MySQL gets a statement; any other database gets null.
            return db == Database.MySQL ? "SELECT COUNT(*) FROM `" + table + "`" : null;
        }

        public string Sql_02(Database db)
        {
            return string.Empty;
        }

        public string Sql_03(Database db, string a, string b)
        {
            // Arguments are joined in call order, so the two split-argument calls in the test show
            // which statement each one receives.
            return "SELECT '" + a + "', '" + b + "'";
        }
    }

    /// <summary>A generic class with a lambda: its compiler closure class is an open generic type in the caller's assembly.</summary>
    internal static class Matcher<T>
    {
        public static Func<T, bool> EqualTo(T value)
        {
            // The static object.Equals counts two nulls as equal and otherwise defers to the first
            // value's Equals.
            return x => Equals(x, value);
        }
    }

    public class SqlTests : IDisposable
    {
        /// <summary>
        /// Each test instance has its own table, since xUnit creates a new instance for every test.
        /// </summary>
        private readonly string table = Db.Unique("sql");

        public SqlTests()
        {
            Db.Start();
            using (ISQLExecuter executer = SQLManager.CreateExecuter())
            {
                // Note allows null, and no insert fills it, so ExecuteArray's handling of a null
                // column can be checked.
                executer.ExecuteNonQuery("CREATE TABLE `" + table + "` (Id INT PRIMARY KEY, Name VARCHAR(50), Note VARCHAR(50) NULL)");
            }
        }

        public void Dispose()
        {
            using (ISQLExecuter executer = SQLManager.CreateExecuter())
            {
                executer.ExecuteNonQuery("DROP TABLE `" + table + "`");
            }
        }

        private int Rows()
        {
            using (ISQLExecuter executer = SQLManager.CreateExecuter())
            {
                // COUNT(*) comes back from the provider as a long, so it is converted to int.
                return Convert.ToInt32(executer.ExecuteScalar("SELECT COUNT(*) FROM `" + table + "`"));
            }
        }

        private static void Insert(ISQLExecuter executer, string table, int id, string name)
        {
            // Values go in as named parameters built by the same executer.
            executer.ExecuteNonQuery("INSERT INTO `" + table + "` (Id, Name) VALUES (@id, @name)",
                executer.CreateParameter("@id", id), executer.CreateParameter("@name", name));
        }

        [Fact]
        public void ExecutersRunStatementsOnEveryKindOfConnection()
        {
            ConnectionStringSettingsCheck();
            IDbConnection[] connections =
            {
                SQLManager.GetDbConnection(),
                SQLManager.GetDbConnection("Light"),
                SQLManager.CreateDbConnection(ApplicationSetting.ProviderName, ApplicationSetting.ConnectionString)
            };
            using (ISQLExecuter shared = SQLManager.CreateExecuter())
            {
                using (ISQLExecuter session = SQLManager.CreateExecuter())
                {
                    Insert(session, table, 1, "会话");
                    Assert.Equal(Database.MySQL, session.DBMS);
                    Assert.True(session.IsDb(Database.MySQL));
                }
                // The inner executer's insert is visible to the outer one once the inner is
                // disposed, so without a transaction writes reach other executers.
                Assert.Equal(1L, shared.ExecuteScalar("SELECT COUNT(*) FROM `" + table + "`"));
            }
            // The default connection, the one named Light and one built from provider name and
            // connection string all report MySqlConnector, and they insert ids 2 to 4 after the
            // session's id 1.
            for (int i = 0; i < connections.Length; i++)
            {
                using (ISQLExecuter executer = SQLManager.CreateExecuter(connections[i]))
                {
                    Assert.Equal("MySqlConnector", executer.InvariantName);
                    Insert(executer, table, i + 2, "连接" + i);
                }
            }
            using (ISQLExecuter executer = SQLManager.CreateExecuter(SQLManager.GetDbConnection()))
            {
                string select = "SELECT Id, Name, Note FROM `" + table + "` WHERE Id = @id";
                // Four rows: one from the session and three from the loop.
                Assert.Equal(4L, executer.ExecuteScalar("SELECT COUNT(*) FROM `" + table + "`"));
                Assert.Equal("会话", executer.ExecuteDatatable(select, executer.CreateParameter("@id", 1)).Rows[0]["Name"]);
                Assert.Equal(4, executer.ExecuteDataset("SELECT * FROM `" + table + "`").Tables[0].Rows.Count);
                object[] row = executer.ExecuteArray(select, executer.CreateParameter("@id", 3));
                // Id 3 came from the second connection, index 1, and the unset Note column comes
                // back as null, not DBNull.
                Assert.Equal(new object[] { 3, "连接1", null }, row);
                // No matching row gives null, not an empty array.
                Assert.Null(executer.ExecuteArray(select, executer.CreateParameter("@id", 99)));
                using (IDataReader reader = executer.ExecuteReader("SELECT Name FROM `" + table + "` ORDER BY Id"))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("会话", reader.GetString(0));
                }
                DataTable filled = Items("items");
                // Ids 3 and 4 are greater than 2, so two rows.
                executer.FillDatatable(filled, "SELECT * FROM `" + table + "` WHERE Id > @id", executer.CreateParameter("@id", 2));
                Assert.Equal(2, filled.Rows.Count);
                DataSet set = new DataSet();
                set.Tables.Add(Items("first"));
                set.Tables.Add(Items("second"));
                // The two result sets of a two-statement query fill the named tables in order: one
                // row for Id = 1, then all four.
                executer.FillDataset(set, new[] { "first", "second" }, "SELECT * FROM `" + table + "` WHERE Id = 1; SELECT * FROM `" + table + "`");
                Assert.Equal(1, set.Tables["first"].Rows.Count);
                Assert.Equal(4, set.Tables["second"].Rows.Count);
                // Empty or null command text throws ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => executer.ExecuteNonQuery(""));
                Assert.Throws<ArgumentNullException>(() => executer.ExecuteDataset(null));
            }
        }

        /// <summary>Fill keeps to the schema of the tables it is given.</summary>
        private static DataTable Items(string name)
        {
            DataTable items = new DataTable(name);
            items.Columns.Add("Id", typeof(int));
            items.Columns.Add("Name", typeof(string));
            return items;
        }

        private static void ConnectionStringSettingsCheck()
        {
            // The named Light entry carries the provider name, and an unknown name gives null
            // rather than an exception.
            Assert.Equal("MySqlConnector", ApplicationSetting.GetConnectionStringSettings("Light").ProviderName);
            Assert.Null(ApplicationSetting.GetConnectionStringSettings("none"));
        }

        [Fact]
        public void TransactionsCommitRollBackAndRollBackOnFailure()
        {
            using (ISQLExecuter executer = SQLManager.CreateExecuter(SQLManager.GetDbConnection(), true))
            {
                Insert(executer, table, 1, "a");
                // Commit keeps id 1.
                executer.TransactionCommit();
            }
            Assert.Equal(1, Rows());
            using (ISQLExecuter executer = SQLManager.CreateExecuter(SQLManager.GetDbConnection(), true))
            {
                Insert(executer, table, 2, "b");
                // Rollback discards id 2.
                executer.TransactionRollback();
            }
            Assert.Equal(1, Rows());
            using (ISQLExecuter executer = SQLManager.CreateExecuter(SQLManager.GetDbConnection(), true))
            {
                Insert(executer, table, 3, "c");
                // Disposing without a commit still keeps work, as ids 5 and 4 show below, so id 3
                // is dropped because of the duplicate-key failure, not because commit was skipped.
                Assert.ThrowsAny<Exception>(() => Insert(executer, table, 3, "duplicate"));
            }
            Assert.Equal(1, Rows());
            using (ISQLExecuter executer = SQLManager.CreateExecuter(SQLManager.GetDbConnection(), true))
            {
                Assert.ThrowsAny<Exception>(() => Insert(executer, table, 1, "duplicate"));
                // After a failure and an explicit rollback, the same executer still accepts
                // statements, and id 5 is kept when it is disposed.
                executer.TransactionRollback();
                Insert(executer, table, 5, "e");
            }
            Assert.Equal(2, Rows());
            using (ISQLExecuter executer = SQLManager.CreateExecuter(true))
            {
                Insert(executer, table, 4, "d");
            }
            // The table now holds ids 1, 5 and 4.
            Assert.Equal(3, Rows());
        }

        [Fact]
        public void UpdateDatasetWritesAddedChangedAndDeletedRows()
        {
            using (ISQLExecuter executer = SQLManager.CreateExecuter(SQLManager.GetDbConnection()))
            {
                Insert(executer, table, 1, "keep");
                Insert(executer, table, 2, "drop");
                DataSet set = new DataSet();
                set.Tables.Add(Items("items"));
                executer.FillDataset(set, new[] { "items" }, "SELECT Id, Name FROM `" + table + "` ORDER BY Id");
                DataTable items = set.Tables["items"];
                items.Rows[0]["Name"] = "changed";
                items.Rows[1].Delete();
                items.Rows.Add(3, "added");

                // Each command gets its own parameter objects, and SourceColumn ties each one to a
                // row column by dropping the @ prefix: @id reads Id and @name reads Name.
                IDbDataParameter[] insert = { executer.CreateParameter("@id", null), executer.CreateParameter("@name", null) };
                IDbDataParameter[] update = { executer.CreateParameter("@id", null), executer.CreateParameter("@name", null) };
                IDbDataParameter[] delete = { executer.CreateParameter("@id", null) };
                foreach (IDbDataParameter p in insert.Concat(update).Concat(delete))
                {
                    p.SourceColumn = p.ParameterName.Substring(1) == "id" ? "Id" : "Name";
                }
                // Statements and parameter arrays are passed in insert, delete, update order,
                // which differs from the order the arrays are declared in.
                int changed = executer.UpdateDataset("INSERT INTO `" + table + "` (Id, Name) VALUES (@id, @name)",
                    "DELETE FROM `" + table + "` WHERE Id = @id", "UPDATE `" + table + "` SET Name = @name WHERE Id = @id",
                    insert, delete, update, set, "items");
                // One changed row, one deleted row and one added row give 3.
                Assert.Equal(3, changed);
                DataTable now = executer.ExecuteDatatable("SELECT Id, Name FROM `" + table + "` ORDER BY Id");
                Assert.Equal(new[] { "1:changed", "3:added" }, now.Rows.Cast<DataRow>().Select(r => r["Id"] + ":" + r["Name"]));
            }
        }

        [Fact]
        public void HelpersConvertCacheAndNameTheDatabase()
        {
            using (ISQLExecuter executer = SQLManager.CreateExecuter(SQLManager.GetDbConnection()))
            {
                IDbDataParameter p = executer.CreateParameter("@a", 1);
                executer.CacheParameterSet("SELECT @a", p);
                IDataParameter[] cached = executer.GetCachedParameterSet("SELECT @a");
                // The cache returns a different parameter object carrying the same name and value
                // as the one stored.
                Assert.NotSame(p, cached[0]);
                Assert.Equal("@a", cached[0].ParameterName);
                Assert.Equal(1, cached[0].Value);
                // Text that was never cached gives null.
                Assert.Null(executer.GetCachedParameterSet("SELECT 1"));
                // The single-argument CreateParameter rejects 0.
                Assert.Throws<ArgumentException>(() => executer.CreateParameter(0));
            }
            // Type names match with or without the System prefix and in any case; a null type name
            // returns the value unchanged, and a null value stays null.
            Assert.Equal(12, SQLExecuter.ConvertValue("12", "System.Int32"));
            Assert.Equal(true, SQLExecuter.ConvertValue("true", "Boolean"));
            Assert.Equal(1.5m, SQLExecuter.ConvertValue("1.5", "decimal"));
            Assert.Equal("x", SQLExecuter.ConvertValue("x", null));
            Assert.Null(SQLExecuter.ConvertValue(null, "int32"));
            // ConvertAll turns null elements into the type's default, 0 for int, and a null input
            // into an empty array.
            Assert.Equal(new[] { 1, 0, 3 }, SQLExecuter.ConvertAll<int>(new object[] { 1, null, 3 }));
            Assert.Empty(SQLExecuter.ConvertAll<int>(null));
            Assert.Equal(Database.MySQL, SQLManager.GetDatabase(SQLManager.GetDbConnection()));
            Assert.Throws<ArgumentNullException>(() => SQLManager.CreateDbConnection(null, "x"));
            // An unknown connection name gives null, as with the settings lookup.
            Assert.Null(SQLManager.GetDbConnection("none"));
        }

        [Fact]
        public void SQLConverterPicksTheCallersStatement()
        {
            string given = "SELECT 0";
            string replaced = SQLConverter.Replace(typeof(SqlTests), given, "01", table);
            Assert.Equal("SELECT COUNT(*) FROM `" + table + "`", replaced);
            // The cache key is the assembly name, Sql_, the statement id, then each argument as
            // its length, a colon, the value and a semicolon; a 10-character table name t gives
            // Light.Tests_Sql_01_10:t;.
            Assert.Equal(replaced, ServerApplication.Cache.Get("Light.Tests_Sql_01_" + table.Length + ":" + table + ";"));
            // Sql_02's empty statement, a missing Sql_99 and a null type all leave the given SQL
            // in place.
            Assert.Equal(given, SQLConverter.Replace(typeof(SqlTests), given, "02"));
            Assert.Equal(given, SQLConverter.Replace(typeof(SqlTests), given, "99"));
            Assert.Equal(given, SQLConverter.Replace(null, given, "01"));
            ServerApplication.Cache.Add("Light.Tests_Sql_01_6:cached;", "SELECT 42");
            // The argument cached is 6 characters long, so this entry matches the key and is
            // returned instead of calling Sql_01.
            Assert.Equal("SELECT 42", SQLConverter.Replace(typeof(SqlTests), given, "01", "cached"));
            Assert.Equal("SELECT '1', '23'", SQLConverter.Replace(typeof(SqlTests), given, "03", "1", "23"));
            // Both calls' arguments run together to the same text, 123, yet each gets its own
            // statement rather than the other's cached one.
            Assert.Equal("SELECT '12', '3'", SQLConverter.Replace(typeof(SqlTests), given, "03", "12", "3"));
        }

        [Fact]
        public void FrameworkSQLExecuterFollowsTheSettings()
        {
            // The static executer takes its database, helper and provider from the application
            // settings, and its parameters are the provider's own type.
            Assert.Equal(Database.MySQL, Light.Framework.SQLExecuter.Database);
            Assert.IsType<MySQLSqlHelper>(Light.Framework.SQLExecuter.SQLHelper);
            Assert.Equal("MySqlConnector", Light.Framework.SQLExecuter.ProviderInvariantName);
            IDbDataParameter p = Light.Framework.SQLExecuter.CreateParameter("@n", "v");
            Assert.Equal("MySqlConnector.MySqlParameter", p.GetType().FullName);
            Assert.Equal("@n", p.ParameterName);
            Assert.Equal("v", p.Value);
            Assert.Throws<ArgumentException>(() => Light.Framework.SQLExecuter.CreateParameter(0));

            // As in a web site: the application base is the site's root and the assemblies are in its bin folder.
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            // The child domain reads the same configuration file, and the helper's type name comes
            // back as a string through SetData and GetData, so no framework type crosses the
            // domain boundary.
            AppDomain site = AppDomain.CreateDomain("site", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(bin),
                PrivateBinPath = Path.GetFileName(bin), ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile });
            try
            {
                site.DoCallBack(HelperInSite);
                Assert.Equal(typeof(MySQLSqlHelper).FullName, site.GetData("helper"));
            }
            finally
            {
                // Unloading in finally releases the child domain even when the callback throws.
                AppDomain.Unload(site);
            }
        }

        /// <summary>
        /// Runs inside the child domain; being static, its delegate carries no instance from the
        /// test's domain.
        /// </summary>
        private static void HelperInSite()
        {
            AppDomain.CurrentDomain.SetData("helper", Light.Framework.SQLExecuter.SQLHelper.GetType().FullName);
        }
    }
}
