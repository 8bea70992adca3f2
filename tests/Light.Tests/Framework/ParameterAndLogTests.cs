/*
 * Tests system parameter storage and log search and deletion against the database, using
 * components from ServerApplication.ComponentFactory. The log test sets ServerApplication.User
 * first: its logged error carries that user's organization, and clearing logs writes an entry with
 * that user's name.
 */
using System.Collections.Generic;
using System.Linq;
using Light.Framework.Castle;
using Light.Framework.Contract;
using Light.Framework.Model;
using NHibernate.Criterion;
using Xunit;

namespace Light.Tests.Framework
{
    public class ParameterAndLogTests
    {
        public ParameterAndLogTests()
        {
            Db.Start();
        }

        [Fact]
        public void SysParametersSaveReadAndDelete()
        {
            ISysParameterComponent parameters = ServerApplication.ComponentFactory.Create<ISysParameterComponent>();
            string key = Db.Unique("k");
            Assert.Equal("保存成功！", parameters.Save(key, "1").Message);
            // Saving an object for an existing key succeeds, and a later save by key and value
            // changes only Value, keeping the Description.
            Assert.True(parameters.Save(new SysParameter { Key = key, Value = "1", Description = "说明" }).IsSucced);
            Assert.True(parameters.Save(key, "2").IsSucced);
            Assert.Equal("2", parameters.Get(key).Value);
            Assert.Equal("说明", parameters.Get(key).Description);
            Assert.Equal("2", parameters.GetValue(key));
            // A null key fails, with a message that starts with the save-failure text.
            Assert.StartsWith("保存失败！", parameters.Save(null, "x").Message);
            Assert.True(parameters.Save(new SysParameter { Key = key + "a", Value = "a" }, new SysParameter { Key = key + "b", Value = "b" }).IsSucced);
            Assert.Contains(parameters.Get(), p => p.Key == key + "b" && p.Value == "b");
            Assert.Equal("删除成功！", parameters.Delete(key).Message);
            Assert.Null(parameters.Get(key));
            // For a missing key, GetValue returns an empty string where Get returns null.
            Assert.Equal("", parameters.GetValue(key));
            // Deleting a key that is already gone reports failure.
            Assert.False(parameters.Delete(key).IsSucced);
        }

        [Fact]
        public void LogsSearchByTypeAndDeleteWithTheirOwnLine()
        {
            ILogComponent logs = ServerApplication.ComponentFactory.Create<ILogComponent>();
            ServerApplication.User = Db.User(Db.Organization(), true);
            string tag = Db.Unique("log");
            ServerApplication.Logger.LogError(tag + " error");
            ServerApplication.Logger.LogOperation(tag + " op");
            ServerApplication.Logger.LogOperation(tag + " op2");
            int total;
            // The tag is matched through the component's search fields, and the LogType argument
            // separates errors from operations.
            IList<Log> errors = logs.Search(new SearchArgs(tag, logs.SearchFields), 1, 10, out total, LogType.Error);
            Assert.Equal(1, total);
            Assert.Equal(tag + " error", errors.Single().Content);
            Assert.Equal(ServerApplication.User.Organization.ID, errors.Single().Organization.ID);
            IList<Log> operations = logs.Search(new SearchArgs(tag, logs.SearchFields), 1, 10, out total, LogType.Operation);
            Assert.Equal(2, total);

            Assert.True(logs.Delete(operations).IsSucced);
            Assert.Equal(0, EntityMediator<Log>.Count(Restrictions.Like("Content", "%" + tag + " op%")));
            // Deleting operation logs removes both entries and writes one new log naming the
            // acting user and the cleared log kind.
            Assert.Equal(1, EntityMediator<Log>.Count(Restrictions.Eq("Content", "用户【" + ServerApplication.User.Name + "】清空【操作日志】")));
        }
    }
}
