/*
 * Tests the model layer: entity validation messages, search and order metadata, per-entity values,
 * role and task checks, organization expiry text, paging, access permissions and AbstractBLL
 * result messages. The permission test uses an AppUser scope first and then assigns
 * ServerApplication.User directly, so each demand is checked against whichever user is current at
 * that point. AbstractBLL runs over the in-memory ListAccess, so its success and failure messages
 * come without a database.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Light.Framework;
using Light.Framework.Castle;
using Light.Framework.Component;
using Light.Framework.Contract;
using Light.Framework.Linq;
using Light.Framework.Model;
using Light.Utility;
using Xunit;

namespace Light.Tests.Framework
{
    public class ModelTests
    {
        public ModelTests()
        {
            Db.Start();
        }

        [Fact]
        public void EntityRulesFieldsAndValues()
        {
            // Amount -1 with no Title breaks both rules in Note.ValidateRules, and the error text
            // lists them in rule order, each followed by a full-width semicolon, with a space
            // between them.
            Note note = new Note { Amount = -1 };
            Assert.False(note.IsValidated);
            Assert.Equal("标题不能为空； 数量不能为负；", note.GetErrorMessage());
            note.Title = "t";
            note.Amount = 0;
            Assert.True(note.IsValidated);
            // Search fields map each Searchable display name to its property in declared order,
            // while order fields follow Sortable Index, so Amount (Index 1) comes before Title
            // (Index 2).
            Assert.Equal(new Dictionary<string, string> { { "标题", "Title" }, { "数量", "Amount" } }, note.GetSearchFields());
            Assert.Equal(new[] { "数量", "标题" }, note.GetOrderFields().Keys);
            Assert.Equal(new List<string> { "Amount", "Title" }, new BaseComponent<Note>().OrderFields);
            note.SetValue("k", 5);
            // Setting the same key twice keeps the last value, and a key never set returns the
            // supplied default, 7 here.
            note.SetValue("k", 6);
            Assert.Equal(6, note.GetValue<int>("k"));
            Assert.Equal(7, note.GetValue("none", 7));

            Task task = new Task { Code = "edit", Name = "编辑" };
            Role role = new Role { Name = "编辑员" };
            role.Tasks.Add(task);
            User user = new User { Name = "zhang" };
            Assert.Equal("zhang", user.FriendlyName);
            Assert.False(user.HasTask("edit"));
            user.Roles.Add(role);
            user.Roles.Add(new Role { Name = "访客" });
            // HasTask ignores case and surrounding spaces, and, as the role check shows, a
            // comma-separated list passes when any one code matches.
            Assert.True(user.HasTask(" EDIT "));
            Assert.True(role.HasTask("x, Edit"));
            Assert.False(user.HasTask("delete"));
            // With roles present, FriendlyName appends the role names in parentheses, joined by 、
            // and followed by a trailing space.
            Assert.Equal("zhang (编辑员、访客) ", user.FriendlyName);
            // Task and Dictionary equality go by Code alone, so two items that differ only in Name
            // collapse into one set entry.
            Assert.Single(new HashSet<Task> { task, new Task { Code = "edit" } });
            Assert.Single(new HashSet<Dictionary> { new Dictionary { Code = "sex", Name = "性别" }, new Dictionary { Code = "sex" } });

            Organization org = new Organization { TimePaid = new DateTime(2020, 1, 2), TimeExpire = new DateTime(2021, 1, 2) };
            Assert.Equal("最近充值日期：2020-01-02 有效期至2021-01-02", org.TimeExpireDesc);
            // An expiry decades ahead gives the permanent-use text instead of the two dates, and
            // IsFree overrides both texts.
            org.TimeExpire = DateTime.Now.AddYears(60);
            Assert.Equal("永久使用版", org.TimeExpireDesc);
            org.IsFree = true;
            Assert.Equal("免费使用版", org.TimeExpireDesc);

            // TotalPages rounds up: 25 results at 10 per page give 3 pages, while exactly 20
            // results give 2, with no empty trailing page.
            Assert.Equal(3, new PageArgs { PageSize = 10, TotalResults = 25 }.TotalPages);
            Assert.Equal(2, new PageArgs { PageSize = 10, TotalResults = 20 }.TotalPages);
        }

        [Fact]
        public void AccessPermissionDemandsTasks()
        {
            ITaskComponent tasks = ServerApplication.ComponentFactory.Create<ITaskComponent>();
            Task read = new Task { Code = Db.Unique("read"), Name = "查看" };
            Task write = new Task { Code = Db.Unique("write"), Name = "修改" };
            // Inside the AppUser scope the tasks can be created and a demand for read passes; once
            // the scope ends, ServerApplication.User is null again.
            using (new AppUser())
            {
                Assert.True(tasks.Create(read).IsSucced);
                Assert.True(tasks.Create(write).IsSucced);
                new AccessPermission(true, read.Code).Demand();
            }
            Assert.Null(ServerApplication.User);
            string both = read.Code + ";" + write.Code;
            // With no current user, a demand throws even though the codes exist.
            Assert.Throws<AccessSecurityException>(() => new AccessPermission(true, both).Demand());

            Role role = new Role { Name = "读者" };
            role.Tasks.Add(read);
            ServerApplication.User = new User { Name = "reader", Roles = new List<Role> { role } };
            // A user holding only read passes a demand for both codes, so by default the codes are
            // alternatives; passing true as the third argument makes every code required.
            new AccessPermission(true, both).Demand();
            new AccessSecurityAttribute(System.Security.Permissions.SecurityAction.Demand) { TaskCodes = read.Code }.CreatePermission().Demand();
            AccessSecurityException denied = Assert.Throws<AccessSecurityException>(() => new AccessPermission(true, both, true).Demand());
            // The message names the missing task as Name(Code).
            Assert.Contains("修改(" + write.Code + ")", denied.Message);
            // Copy keeps the require-all flag.
            Assert.Throws<AccessSecurityException>(() => new AccessPermission(true, both, true).Copy().Demand());
            Assert.Throws<AccessSecurityException>(() => new AccessPermission(true, write.Code).Demand());

            AccessPermission copy = new AccessPermission(System.Security.Permissions.PermissionState.None);
            // ToXml and FromXml carry the codes, the unrestricted flag and the require-all flag:
            // the copy still rejects a user who lacks write.
            copy.FromXml(new AccessPermission(true, both, true).ToXml());
            Assert.Equal(both, copy.ToXml().Attribute("TaskCodes"));
            Assert.True(copy.IsUnrestricted());
            Assert.Throws<AccessSecurityException>(() => copy.Demand());
        }

        /// <summary>
        /// Keeps notes in a list, and its Update always throws, so AbstractBLL's failure reporting
        /// can be checked.
        /// </summary>
        private class ListAccess : IDataAccess<Note>
        {
            public readonly List<Note> Items = new List<Note>();

            public void Insert(Note obj) { Items.Add(obj); }

            public void Insert(List<Note> list) { Items.AddRange(list); }

            public void Delete(Note obj) { Items.Remove(obj); }

            public void Update(Note obj) { throw new InvalidOperationException("只读"); }

            public List<Note> SelectAll() { return Items; }

            public Note SelectById(int id) { return Items.Find(n => n.ID == id); }
        }

        private class NoteBLL : AbstractBLL<Note>
        {
            public NoteBLL(IDataAccess<Note> access)
            {
                // NoteBLL's only change from AbstractBLL is this assignment, and the test's
                // Submit, Add, GetDetails, GetAll and Delete calls all change or return the notes
                // held by the list passed in.
                IDAL = access;
            }
        }

        [Fact]
        public void AbstractBLLReportsOutcomes()
        {
            ListAccess access = new ListAccess();
            NoteBLL bll = new NoteBLL(access);
            Note note = new Note { ID = 3 };
            // Submit of a Note with the default ID takes the add path, while the note with ID 3
            // further down takes the update path.
            Assert.Equal("添加成功！", bll.Submit(new Note()).Message);
            Assert.Equal("添加成功！", bll.Add(new List<Note> { note }).Message);
            Assert.Same(note, bll.GetDetails(3));
            Assert.Equal(2, bll.GetAll().Count);
            OperateResult failed = bll.Submit(note);
            Assert.False(failed.IsSucced);
            // The update path meets ListAccess.Update's exception, and the message is the failure
            // prefix followed by the generic error text and the exception's own message.
            Assert.Equal("更新失败Sorry, system error occured :只读", failed.Message);
            Assert.Equal("删除成功！", bll.Delete(note).Message);
            // Delete removed the note with ID 3, leaving the note added first.
            Assert.Single(access.Items);
        }
    }
}
