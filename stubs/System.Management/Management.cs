// Stand-in for WMI (System.Management): an unsigned assembly of that name that Light.Utility uses off
// Windows, where Mono's own build throws for every query. It keeps only the members Light.Utility calls
// and answers "SELECT * FROM <class>" for a few Win32 classes from this machine (/proc, /sys, the
// runtime). A class it does not know gives an empty collection, a value it cannot read is null, and a
// scope naming another machine fails as an unreachable host does.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public class ConnectionOptions
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }

    public class ManagementScope
    {
        private readonly string host;

        /// <summary>
        /// The options are never read, so credentials given for a local scope still connect here,
        /// while WMI refuses user credentials on a local connection with a ManagementException.
        /// </summary>
        public ManagementScope(string path, ConnectionOptions options)
        {
            // "\\host\root\cimv2"
            host = path.TrimStart('\\').Split('\\')[0];
        }

        internal bool IsLocal
        {
            get
            {
                string[] local = { ".", "localhost", "127.0.0.1", "::1", Environment.MachineName };
                return local.Any(name => string.Equals(name, host, StringComparison.OrdinalIgnoreCase));
            }
        }

        public void Connect()
        {
            if (!IsLocal)
            {
                throw new COMException("RPC 服务器不可用。 (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
            }
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }

        internal string ClassName
        {
            get
            {
                // Only this exact form parses. A WHERE clause or a column list, which WMI accepts,
                // throws ManagementException here once Get runs.
                Match match = Regex.Match(QueryString, @"^\s*select\s+\*\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
                if (!match.Success)
                {
                    throw new ManagementException("无效查询: " + QueryString);
                }
                return match.Groups[1].Value;
            }
        }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(string queryString) : this(null, new ObjectQuery(queryString))
        {
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            if (scope != null)
            {
                scope.Connect();
            }
            return new ManagementClass(query.ClassName).GetInstances();
        }
    }

    public class ManagementClass
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(LocalMachine.Instances(className));
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(IEnumerable<Dictionary<string, object>> instances)
        {
            objects = instances.Select(values => new ManagementObject(values)).ToList();
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> values;

        internal ManagementObject(Dictionary<string, object> values)
        {
            this.values = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
        }

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(values); }
        }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values;

        internal PropertyDataCollection(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public PropertyData this[string propertyName]
        {
            get
            {
                object value;
                // A name the instance lacks gives a PropertyData whose Value is null, where WMI
                // throws ManagementException for a property it does not find.
                values.TryGetValue(propertyName, out value);
                return new PropertyData(value);
            }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    /// <summary>Reads the Win32 classes' values from this machine.</summary>
    internal static class LocalMachine
    {
        internal static IEnumerable<Dictionary<string, object>> Instances(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_processor":
                    return Processors();
                case "win32_operatingsystem":
                    // TotalVisibleMemorySize and the other memory sizes are boxed as long, while
                    // WMI boxes them as UInt64, so an unboxing cast such as
                    // (ulong)mo["TotalVisibleMemorySize"] throws InvalidCastException here;
                    // Convert.ToUInt64 works in both.
                    return new[] { new Dictionary<string, object> {
                        { "TotalVisibleMemorySize", MemInfo("MemTotal") },
                        { "TotalVirtualMemorySize", MemInfo("MemTotal") + MemInfo("SwapTotal") },
                        { "SizeStoredInPagingFiles", MemInfo("SwapTotal") },
                        { "Caption", OsRelease("PRETTY_NAME") ?? Environment.OSVersion.VersionString },
                        { "Version", Read("/proc/sys/kernel/osrelease") },
                        { "Manufacturer", OsRelease("NAME") },
                        { "CSName", Environment.MachineName },
                        { "SerialNumber", Read("/etc/machine-id") } } };
                case "win32_computersystem":
                    return new[] { new Dictionary<string, object> {
                        { "Name", Environment.MachineName },
                        { "Manufacturer", Read("/sys/class/dmi/id/sys_vendor") },
                        { "Model", Read("/sys/class/dmi/id/product_name") },
                        { "SystemType", Environment.Is64BitOperatingSystem ? "x64-based PC" : "X86-based PC" },
                        { "TotalPhysicalMemory", MemInfo("MemTotal") * 1024 },
                        { "Domain", Read("/proc/sys/kernel/domainname") },
                        { "UserName", Environment.UserName } } };
                case "win32_diskdrive":
                    return DiskDrives();
                case "win32_timezone":
                    return new[] { new Dictionary<string, object> {
                        { "Caption", TimeZoneInfo.Local.DisplayName },
                        { "StandardName", TimeZoneInfo.Local.StandardName },
                        { "Bias", (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes } } };
                default:
                    // An unknown class yields no instances here, whereas WMI throws
                    // ManagementException for an invalid class.
                    return new Dictionary<string, object>[0];
            }
        }

        private static IEnumerable<Dictionary<string, object>> Processors()
        {
            string cpuinfo = Read("/proc/cpuinfo") ?? string.Empty;
            // One block per logical processor; WMI gives one instance per package ("physical id").
            List<Dictionary<string, string>> blocks = Regex.Split(cpuinfo, @"\n\s*\n")
                .Select(block => block.Split('\n').Where(line => line.Contains(':'))
                    .GroupBy(line => line.Substring(0, line.IndexOf(':')).Trim())
                    .ToDictionary(g => g.Key, g => g.First().Substring(g.First().IndexOf(':') + 1).Trim()))
                .Where(block => block.ContainsKey("processor")).ToList();
            int load = LoadPercentage();
            string l2 = Read("/sys/devices/system/cpu/cpu0/cache/index2/size");
            string maxFreq = Read("/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq");
            foreach (var package in blocks.GroupBy(block => Value(block, "physical id") ?? "0"))
            {
                Dictionary<string, string> cpu = package.First();
                string mhz = Value(cpu, "cpu MHz");
                object speed = maxFreq != null ? (object)(long.Parse(maxFreq) / 1000)
                    : mhz != null ? (object)(long)Math.Round(double.Parse(mhz, Globalization.CultureInfo.InvariantCulture)) : null;
                // MaxClockSpeed and L2CacheSize are boxed as long, and NumberOfLogicalProcessors
                // and LoadPercentage as int, where WMI gives UInt32 and UInt16, so unboxing casts
                // to those unsigned types fail here.
                yield return new Dictionary<string, object> {
                    { "DeviceID", "CPU" + package.Key },
                    { "ProcessorId", null },
                    { "Manufacturer", Value(cpu, "vendor_id") },
                    { "Caption", Value(cpu, "model name") },
                    { "Name", Value(cpu, "model name") },
                    { "MaxClockSpeed", speed },
                    { "L2CacheSize", l2 != null ? (object)long.Parse(l2.TrimEnd('K', 'k')) : null },
                    { "NumberOfLogicalProcessors", package.Count() },
                    { "LoadPercentage", load } };
            }
        }

        private static IEnumerable<Dictionary<string, object>> DiskDrives()
        {
            if (!Directory.Exists("/sys/block"))
            {
                yield break;
            }
            foreach (string dir in Directory.GetDirectories("/sys/block").OrderBy(d => d))
            {
                // Only block devices backed by hardware have a "device" link (no loop, ram or zram).
                string device = Path.Combine(dir, "device");
                if (!Directory.Exists(device))
                {
                    continue;
                }
                string name = Path.GetFileName(dir);
                string model = Read(Path.Combine(device, "model"));
                if (model == null)
                {
                    // Virtual disks have no model: the driver's name (e.g. virtio_blk) stands for it.
                    Match driver = Regex.Match(Read(Path.Combine(device, "uevent")) ?? string.Empty, @"^DRIVER=(\S+)", RegexOptions.Multiline);
                    model = driver.Success ? driver.Groups[1].Value : null;
                }
                string sectors = Read(Path.Combine(dir, "size"));
                yield return new Dictionary<string, object> {
                    { "DeviceID", "/dev/" + name },
                    { "Model", model },
                    { "InterfaceType", name.StartsWith("hd") ? "IDE" : name.StartsWith("usb") ? "USB" : "SCSI" },
                    { "Size", sectors != null ? (object)(ulong.Parse(sectors) * 512) : null } };
            }
        }

        /// <summary>Busy share of all processors over a short interval, from /proc/stat.</summary>
        private static int LoadPercentage()
        {
            long[] first = CpuTimes();
            Thread.Sleep(200);
            long[] second = CpuTimes();
            if (first == null || second == null)
            {
                return 0;
            }
            // user nice system idle iowait irq softirq steal
            long total = second.Sum() - first.Sum();
            long idle = (second[3] + second[4]) - (first[3] + first[4]);
            return total <= 0 ? 0 : (int)Math.Round(100.0 * (total - idle) / total);
        }

        private static long[] CpuTimes()
        {
            string stat = Read("/proc/stat");
            if (stat == null)
            {
                return null;
            }
            string line = stat.Split('\n')[0];
            return line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Take(8).Select(long.Parse).ToArray();
        }

        private static long MemInfo(string key)
        {
            Match match = Regex.Match(Read("/proc/meminfo") ?? string.Empty, "^" + key + @":\s*(\d+)", RegexOptions.Multiline);
            return match.Success ? long.Parse(match.Groups[1].Value) : 0;
        }

        private static string OsRelease(string key)
        {
            Match match = Regex.Match(Read("/etc/os-release") ?? string.Empty, "^" + key + "=\"?([^\"\n]*)", RegexOptions.Multiline);
            return match.Success ? match.Groups[1].Value : null;
        }

        private static string Value(Dictionary<string, string> block, string key)
        {
            string value;
            return block.TryGetValue(key, out value) ? value : null;
        }

        private static string Read(string path)
        {
            try
            {
                string text = File.ReadAllText(path).Trim();
                return text.Length > 0 ? text : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
