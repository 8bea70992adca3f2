/*
 * Exercises EmailHelper and WebHelper against an unreachable mail server, a hand-built HttpContext
 * and a local HttpListener. xUnit creates a new instance for every test, so the constructor runs
 * AspNetHost.Init before each one. The HTTP test runs a small server on a background task that
 * answers exactly three requests, then stops the listener so that a fourth request fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.SessionState;
using Light.Utility;
using Xunit;

namespace Light.Tests.Utility
{
    public class WebTests
    {
        public WebTests()
        {
            AspNetHost.Init();
        }

        [Fact]
        public void EmailHelperReportsUnreachableServer()
        {
            Email email = new Email { FromAddress = "sender@nowhere.invalid", Password = "p", Title = "t", Content = "c" };
            email.ToAddresses.Add("to@nowhere.invalid");
            // Sending to an unreachable server returns false and leaves the reason in the static
            // Result.
            Assert.False(EmailHelper.Send(email));
            Assert.False(string.IsNullOrEmpty(EmailHelper.Result));
            // UserName is filled from the part of FromAddress before the @.
            Assert.Equal("sender", email.UserName);
        }

        [Fact]
        public void WebHelperUsesTheCurrentContext()
        {
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/page.aspx?id=7", "id=7"), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // The helpers read HttpContext.Current, so it is set here and cleared in finally,
            // which keeps other tests unaffected.
            HttpContext.Current = context;
            try
            {
                Assert.Equal("7", WebHelper.Request("id"));
                Assert.True(WebHelper.IsRequest("id"));
                Assert.False(WebHelper.IsRequest("none"));
                WebHelper.SetCookie("user", "张三");
                // The cookie value is stored encoded, so the raw response value differs. Copying
                // the cookie into the request lets GetCookie decode it back.
                Assert.NotEqual("张三", context.Response.Cookies["user"].Value);
                context.Request.Cookies.Add(context.Response.Cookies["user"]);
                Assert.Equal("张三", WebHelper.GetCookie("user"));
                Assert.Equal("无", WebHelper.GetCookie("none", "无"));
                WebHelper.SetSession("n", "v");
                WebHelper.SetSession("list", new List<int> { 1 });
                Assert.Equal("v", WebHelper.GetSession("n"));
                // Session values keep their types, and a missing key returns the given default
                // until the key is set.
                Assert.Equal(1, WebHelper.GetSession<List<int>>("list")[0]);
                Assert.Equal("d", WebHelper.GetSession("none", "d"));
                Assert.Equal(7, WebHelper.GetSession<int>("count", 7));
                WebHelper.SetSession("count", 3);
                Assert.Equal(3, WebHelper.GetSession<int>("count", 7));
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void WebHelperGetsAndPostsOverHttp()
        {
            // Binding to port 0 makes the system pick a free port, which is then released for the
            // HttpListener to use.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            // The wildcard prefix also accepts proxied requests whose Host is not the loopback
            // address.
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            Task server = Task.Run(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    // Direct requests get back their method, query and body. Proxied requests get
                    // a gb2312 page in the shape the province lookup parses.
                    byte[] answer = ctx.Request.Url.Host == "127.0.0.1" ? Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + " " + ctx.Request.Url.Query + " " + body + " 好")
                        : Encoding.GetEncoding("gb2312").GetBytes("<li>本站主数据：内蒙古自治区 电信</li><li>参考数据一");
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                // GET sends the data in the query and POST sends it in the body, leaving an empty
                // field for whichever one is unused.
                Assert.Equal("GET ?a=1  好", WebHelper.GetData(prefix + "get", "a=1", Encoding.UTF8));
                Assert.Equal("POST  b=2 好", WebHelper.PostData(prefix + "post", "b=2", Encoding.UTF8));
                // The address lookup's site is reached through this listener as the proxy.
                WebRequest.DefaultWebProxy = new WebProxy(prefix);
                Assert.Equal("内蒙古自治区", WebHelper.GetBelongsProvince("192.0.2.1"));
                // All three requests must be served within ten seconds.
                Assert.True(server.Wait(10000));
            }
            finally
            {
                // The default proxy is process-wide, so it is restored whatever happens.
                WebRequest.DefaultWebProxy = proxy;
                listener.Stop();
            }
            // With the listener stopped the connection fails, and GetData returns a message text
            // instead of throwing.
            Assert.StartsWith("无法连接到服务器", WebHelper.GetData(prefix, null, Encoding.UTF8));
        }
    }
}
