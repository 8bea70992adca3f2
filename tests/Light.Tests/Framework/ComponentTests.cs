/*
 * Runs BaseComponent<Note> against the database that Db.Start prepares, covering save with
 * validation and operation logging, search with ordering and paging, delete in its three forms,
 * and import from lists and DataSets. xUnit builds a new instance for each test, so every test
 * gets its own organization and a super user installed as ServerApplication.User. Each test tags
 * its titles with a Db.Unique value and searches by that tag, so rows left by other tests do not
 * change the counts. The query test later swaps in an ordinary user of the same organization to
 * check that results are limited to one organization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Light.Framework.Castle;
using Light.Framework.Component;
using Light.Framework.Model;
using Light.Utility;
using NHibernate.Criterion;
using Xunit;

namespace Light.Tests.Framework
{
    public class ComponentTests
    {
        /// <summary>
        /// The fields live for one test only, so the ModelOrder set on notes in the query test does
        /// not carry over into the other tests.
        /// </summary>
        private readonly Organization org;
        private readonly User super;
        private readonly BaseComponent<Note> notes = new BaseComponent<Note>();

        public ComponentTests()
        {
            Db.Start();
            org = Db.Organization();
            super = Db.User(org, true);
            ServerApplication.User = super;
        }

        private static int OperationLogs(string text)
        {
            // This matches operation-log content containing the text, so a unique title singles
            // out the log of that one save.
            return EntityMediator<Log>.Count(Restrictions.And(Restrictions.Eq("LogType", LogType.Operation), Restrictions.Like("Content", "%" + text + "%")));
        }

        [Fact]
        public void SaveInsertsUpdatesValidatesAndLogs()
        {
            string title = Db.Unique("n");
            Note note = new Note { Title = title, Amount = 1, Organization = org };
            OperateResult created = notes.Save(note);
            Assert.True(created.IsSucced);
            Assert.Equal("添加成功！", created.Message);
            Assert.True(note.ID > 0);
            Assert.Equal(1, OperationLogs(title));

            Note loaded = notes.Get(note.ID);
            loaded.Amount = 9;
            Assert.Equal("更新成功！", notes.Save(loaded).Message);
            Assert.Equal(9, notes.Get(note.ID).Amount);
            // A key with no row gives null rather than an exception.
            Assert.Null(notes.Get(-5));

            OperateResult invalid = notes.Save(new Note { Amount = 2 });
            Assert.False(invalid.IsSucced);
            Assert.Equal("标题不能为空；", invalid.Message);
        }

        [Fact]
        public void QueriesSearchPagesAndCount()
        {
            string tag = Db.Unique("q");
            for (int i = 1; i <= 5; i++)
            {
                Assert.True(notes.Create(new Note { Title = tag + "-" + i, Amount = i, Organization = org }).IsSucced);
            }
            Organization other = Db.Organization();
            notes.Create(new Note { Title = tag + "-other", Amount = 1, Organization = other });

            Assert.Equal(6, notes.GetAll(new SearchArgs(tag, notes.SearchFields)).Count);
            SearchArgs and = new SearchArgs(tag, notes.SearchFields);
            and.Add(SearchLogic.And, "Amount", 1);
            // Amount 1 within the tag matches tag-1 and the other organization's note, which the
            // super user also sees, so the count is 2.
            Assert.Equal(2, notes.GetAll(and).Count);
            SearchArgs or = new SearchArgs(tag + "-2", notes.SearchFields);
            or.Add(SearchLogic.Or, "Title", "%" + tag + "-4%");
            // Or widens the keyword match: tag-2 comes from the keyword and tag-4 from the Title
            // pattern, giving amounts 2 and 4.
            Assert.Equal(new[] { 2, 4 }, notes.GetAll(or).Select(n => n.Amount).OrderBy(a => a));
            // A window that ended yesterday excludes notes created just now.
            SearchArgs range = new SearchArgs(tag, notes.SearchFields) { StartDate = DateTime.Now.AddDays(-2), EndDate = DateTime.Now.AddDays(-1) };
            Assert.Empty(notes.GetAll(range));

            notes.ModelOrder = new ModelOrder { Orders = new[] { Order.Desc("Amount"), Order.Asc("Title") } };
            int total;
            // Ordered by Amount descending and then Title, the rows run 5, 4, 3, 2, 1, 1. Pages
            // count from 1, so page 2 of size 4 holds positions 5 and 6, both with amount 1, while
            // total still counts all 6 rows.
            IList<Note> page = notes.Search(new SearchArgs(tag, notes.SearchFields), 2, 4, out total);
            Assert.Equal(6, total);
            Assert.Equal(new[] { 1, 1 }, page.Select(n => n.Amount));
            // Page 9 lies past the end, yet 2 rows come back, the size of the last page (6 rows in
            // pages of 4). PageIndex is left at 9.
            PageArgs pageArgs = new PageArgs { PageIndex = 9, PageSize = 4 };
            Assert.Equal(2, notes.Search(new SearchArgs(tag, notes.SearchFields), pageArgs).Count);
            Assert.Equal(6, pageArgs.TotalResults);
            Assert.Equal(2, pageArgs.TotalPages);
            Assert.Equal(9, pageArgs.PageIndex);
            // The table keeps the same ordering and names its columns by display caption, so the
            // 数量 column on page 1 of size 3 reads 5, 4, 3.
            DataTable table = notes.SearchTable(new SearchArgs(tag, notes.SearchFields), new PageArgs { PageIndex = 1, PageSize = 3 });
            Assert.Equal(new[] { "5", "4", "3" }, table.Rows.Cast<DataRow>().Select(r => r["数量"].ToString()));
            Assert.Equal(6, notes.Count(new SearchArgs(tag, notes.SearchFields)));
            Assert.True(notes.Count() >= 6);

            // An ordinary user of the same organization sees only its 5 notes in lists and counts,
            // and unfiltered GetAll is limited the same way.
            ServerApplication.User = Db.User(org, false);
            Assert.Equal(5, notes.GetAll(new SearchArgs(tag, notes.SearchFields)).Count);
            Assert.Equal(5, notes.Count(new SearchArgs(tag, notes.SearchFields)));
            Assert.DoesNotContain(notes.GetAll(), n => n.Organization.ID != org.ID);
        }

        [Fact]
        public void DeletesByIdEntityAndList()
        {
            string tag = Db.Unique("d");
            List<Note> made = Enumerable.Range(1, 4).Select(i => new Note { Title = tag + i, Amount = i, Organization = org }).ToList();
            made.ForEach(n => notes.Create(n));
            Assert.Equal("删除成功！", notes.Delete(made[0].ID).Message);
            Assert.True(notes.Delete(made[1]).IsSucced);
            Assert.True(notes.Delete(made.Skip(2).ToList()).IsSucced);
            Assert.Equal(0, notes.Count(new SearchArgs(tag, notes.SearchFields)));
            // An ID that is already deleted gives a message rather than an exception, as does an
            // empty list on the next line.
            Assert.Equal("没有符合条件的记录！", notes.Delete(made[0].ID).Message);
            Assert.Equal("要删除的记录不能为空！", notes.Delete(new List<Note>()).Message);

            // The task is referenced from role.Tasks, so deleting it reports the in-use message
            // (leading space included) instead of throwing.
            Task task = new Task { Code = Db.Unique("t"), Name = "任务" };
            EntityMediator<Task>.Create(task);
            Role role = new Role { Name = Db.Unique("r"), Organization = org };
            role.Tasks.Add(task);
            EntityMediator<Role>.Create(role);
            Assert.Equal(" 数据正在使用中,请先删除其他相关信息！", new BaseComponent<Task>().Delete(task).Message);
        }

        [Fact]
        public void ImportsListsAndDataSets()
        {
            string tag = Db.Unique("i");
            OperateResult listed = notes.Import(new List<Note> { new Note { Title = tag + "a", Organization = org }, new Note { Title = tag + "b", Organization = org } });
            Assert.True(listed.IsSucced);
            Assert.Equal("成功导入2条记录！", listed.Message);

            // Columns are named by the display captions, including the trailing * on the title
            // column, and every cell is given as a string.
            DataTable table = new DataTable();
            table.Columns.Add("标题*");
            table.Columns.Add("数量");
            table.Rows.Add(tag + "c", "3");
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            Assert.Equal("成功导入1条记录！", notes.Import(ds).Message);
            // The tag now matches a and b from the list and c from the DataSet.
            Assert.Equal(3, notes.Count(new SearchArgs(tag, notes.SearchFields)));

            // The second note has no title, so the whole import fails, and the message names its
            // row counting from 1, followed by a trailing space.
            OperateResult invalid = notes.Import(new List<Note> { new Note { Title = tag }, new Note() });
            Assert.False(invalid.IsSucced);
            Assert.Equal("第2行记录：标题不能为空； ", invalid.Message);
            // A DataSet with no tables is reported as empty data.
            Assert.Equal("导入的数据为空！", notes.Import(new DataSet()).Message);
        }
    }
}
