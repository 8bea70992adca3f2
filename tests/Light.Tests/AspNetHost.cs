using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;

namespace Light.Tests
{
    /// <summary>
    /// Makes this AppDomain an ASP.NET host for Mono's System.Web (the paths a host such as xsp sets)
    /// and records what a request sends back.
    /// </summary>
    public class AspNetHost : SimpleWorkerRequest
    {
        static AspNetHost()
        {
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // Starting System.Web makes its own configuration system the process's, and off a real host
            // that one reads machine.config alone: the test's config file stays the one in use.
            FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object own = system.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(WebConfigurationManager).TypeHandle);
            system.SetValue(null, own);
        }

        public static void Init()
        {
        }

        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly MemoryStream Body = new MemoryStream();
        public readonly List<string> SentFiles = new List<string>();

        public AspNetHost(string page) : base(page, string.Empty, new StringWriter())
        {
        }

        public HttpContext Context()
        {
            return new HttpContext(this);
        }

        public string Text
        {
            get { return Encoding.UTF8.GetString(Body.ToArray()); }
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            Headers[GetKnownResponseHeaderName(index)] = value;
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            Headers[name] = value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            Body.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            SentFiles.Add(filename);
            byte[] data = File.ReadAllBytes(filename);
            Body.Write(data, (int)offset, (int)(length < 0 ? data.Length - offset : length));
        }
    }
}
