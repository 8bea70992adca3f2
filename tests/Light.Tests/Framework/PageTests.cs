/*
 * Runs a page through an in-process ASP.NET host to check how BasePage sends files and exports
 * tables and data sets. Request builds a context for users.aspx, makes it HttpContext.Current
 * while ProcessRequest runs, clears it afterwards, and returns the host so a test can read the
 * body, headers and sent files. The page calls the test's callback from OnLoad, so each send
 * happens inside the normal page lifecycle. PageTests' constructor calls Db.Start and
 * AspNetHost.Init before any request is made.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using Light.Framework.Component;
using Light.Framework.Contract;
using Light.Framework.Model;
using Light.Framework.Web;
using Light.Utility;
using Xunit;

namespace Light.Tests.Framework
{
    /// <summary>A page of the program's kind: it sends what the test asks for when it loads.</summary>
    public class UserPage : BasePage<User, IUserComponent>
    {
        /// <summary>
        /// OnLoad invokes this directly, so it must be set before the request runs.
        /// </summary>
        public Action<UserPage> OnLoaded;

        public IUserComponent Component
        {
            // Exposes the protected component so a test can check which type the page received.
            get { return IComponent; }
        }

        public void Send(string path) { TransmitFile(path); }

        public void Send(DataTable table, DataFileType type) { TransmitFile(table, type); }

        public void Send(DataSet set, DataFileType type) { TransmitFile(set, type); }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OnLoaded(this);
        }
    }

    public class PageTests
    {
        public PageTests()
        {
            Db.Start();
            AspNetHost.Init();
        }

        private static AspNetHost Request(Action<UserPage> onLoaded)
        {
            AspNetHost host = new AspNetHost("users.aspx");
            HttpContext context = host.Context();
            // The page runs against the host's context through HttpContext.Current.
            HttpContext.Current = context;
            try
            {
                ((IHttpHandler)new UserPage { OnLoaded = onLoaded }).ProcessRequest(context);
            }
            finally
            {
                // Clearing it in finally keeps a request's context from reaching the next test,
                // even when the page throws.
                HttpContext.Current = null;
            }
            return host;
        }

        private static DataTable Table(string name, string value)
        {
            // The table's name becomes the file name of a table export.
            DataTable table = new DataTable(name);
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add(1, value);
            return table;
        }

        [Fact]
        public void TransmitFileSendsTheFileAndKeepsIt()
        {
            // The name holds a space and non-ASCII text, so the header check shows a plain file's
            // name is URL-encoded and quoted.
            string path = Path.Combine(Path.GetTempPath(), Db.Unique("报表 ") + ".txt");
            File.WriteAllText(path, "内容");
            AspNetHost host = Request(page => page.Send(path));
            Assert.Equal("内容", host.Text);
            Assert.StartsWith("text/plain", host.Headers["Content-Type"]);
            Assert.Equal("attachment;filename=\"" + HttpUtility.UrlEncode(Path.GetFileName(path)) + "\"", host.Headers["content-disposition"]);
            // A second send returns the same content, so sending a file leaves it on disk.
            Assert.Equal("内容", Request(page => page.Send(path)).Text);
            File.Delete(path);

            AspNetHost missing = Request(page => page.Send(path));
            // Once the file is gone, the response has an empty body and no attachment header.
            Assert.Equal(0, missing.Body.Length);
            Assert.False(missing.Headers.ContainsKey("content-disposition"));
        }

        [Fact]
        public void TransmitFileExportsTables()
        {
            AspNetHost text = Request(page => page.Send(Table("人员", "张三"), DataFileType.Txt));
            // Text export is tab-separated with a header row and a line break after each row; a
            // byte-order mark is trimmed before comparing.
            Assert.Equal("Id\tName" + Environment.NewLine + "1\t张三" + Environment.NewLine, text.Text.TrimStart('\uFEFF'));
            Assert.StartsWith("text/plain", text.Headers["Content-Type"]);
            // Unlike a plain file send, a table export's file name is not quoted.
            Assert.Equal("attachment;filename=" + HttpUtility.UrlEncode("人员.txt"), text.Headers["content-disposition"]);
            // The export goes through a file recorded in SentFiles, and that file no longer exists
            // after the send.
            Assert.False(File.Exists(text.SentFiles[0]));

            AspNetHost xml = Request(page => page.Send(Table("items", "a&b"), DataFileType.Xml));
            // XML export escapes markup characters in values.
            Assert.Contains("<Name>a&amp;b</Name>", xml.Text);
            Assert.StartsWith("text/xml", xml.Headers["Content-Type"]);
            Assert.Equal("attachment;filename=items.xml", xml.Headers["content-disposition"]);

            AspNetHost excel = Request(page => page.Send(Table("items", "a<b"), DataFileType.Excel));
            Assert.Contains("MsoNormal", excel.Text);
            // The .xls export escapes markup characters in cell values too.
            Assert.Contains("a&lt;b", excel.Text);
            Assert.StartsWith("application/vnd.ms-excel", excel.Headers["Content-Type"]);
            Assert.Equal("attachment;filename=items.xls", excel.Headers["content-disposition"]);
            Assert.False(File.Exists(excel.SentFiles[0]));
        }

        [Fact]
        public void TransmitFileExportsDataSets()
        {
            DataSet set = new DataSet("report");
            set.Tables.Add(Table("first", "one"));
            set.Tables.Add(Table("second", "two"));
            AspNetHost text = Request(page => page.Send(set, DataFileType.Txt));
            Assert.Contains("one", text.Text);
            // Text export of a DataSet writes only the first table and names the file after that
            // table.
            Assert.DoesNotContain("two", text.Text);
            Assert.Equal("attachment;filename=first.txt", text.Headers["content-disposition"]);

            AspNetHost xml = Request(page => page.Send(set, DataFileType.Xml));
            Assert.Contains("<Name>one</Name>", xml.Text);
            Assert.Contains("<Name>two</Name>", xml.Text);
            // XML and .xls exports of a DataSet write every table and name the file after the set.
            Assert.Equal("attachment;filename=report.xml", xml.Headers["content-disposition"]);

            AspNetHost excel = Request(page => page.Send(set, DataFileType.Excel));
            Assert.Contains(">one", excel.Text);
            Assert.Contains(">two", excel.Text);
            Assert.Equal("attachment;filename=report.xls", excel.Headers["content-disposition"]);
        }

        [Fact]
        public void PageComponentComesFromTheFactory()
        {
            IUserComponent component = null;
            Request(page => component = page.Component);
            // The component the page exposes is a UserComponent.
            Assert.IsType<UserComponent>(component);
        }
    }
}
