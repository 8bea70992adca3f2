/*
 * Checks Hardware and CpuMonitor against values read directly from the Linux /proc and /sys files,
 * so these tests pass only on Linux. Each test works out its expected value on its own, through
 * regular expressions or plain file reads, and compares it with what the helper reports.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Light.Utility;
using Xunit;

namespace Light.Tests.Utility
{
    public class HardwareTests
    {
        /// <summary>
        /// Returns the trimmed value of the first cpuinfo line whose key matches, or an empty
        /// string when none does. Multiline makes ^ and $ match at every line.
        /// </summary>
        private static string CpuInfo(string key)
        {
            return Regex.Match(File.ReadAllText("/proc/cpuinfo"), "^" + key + @"\s*:\s*(.*)$", RegexOptions.Multiline).Groups[1].Value.Trim();
        }

        [Fact]
        public void GetCPUReadsEachPackage()
        {
            CPU[] cpus = Hardware.GetCPU();
            // Counts distinct physical id values. A cpuinfo that lists none still yields one CPU,
            // hence the Math.Max.
            int packages = Regex.Matches(File.ReadAllText("/proc/cpuinfo"), @"^physical id\s*:\s*(\d+)", RegexOptions.Multiline)
                .Cast<Match>().Select(m => m.Groups[1].Value).Distinct().Count();
            Assert.Equal(Math.Max(packages, 1), cpus.Length);
            Assert.Equal(CpuInfo("model name"), cpus[0].Caption);
            Assert.Equal(CpuInfo("vendor_id"), cpus[0].Manufacturer);
            Assert.True(cpus[0].MaxClockSpeed > 0);
        }

        [Fact]
        public void GetMemoryReadsMeminfo()
        {
            // MemTotal is given in kilobytes in meminfo, and the helper must report the same unit.
            long total = long.Parse(Regex.Match(File.ReadAllText("/proc/meminfo"), @"MemTotal:\s*(\d+)").Groups[1].Value);
            Memory memory = Hardware.GetMemory().Single();
            Assert.Equal(total, memory.TotalPhysicalMemory);
            Assert.True(memory.TotalVirtualMemory >= total);
        }

        [Fact]
        public void GetHardDiskListsThisMachinesDisks()
        {
            // Only block devices that have a device subfolder count as disks, which leaves out
            // virtual block devices.
            string[] disks = Directory.GetDirectories("/sys/block").Where(d => Directory.Exists(Path.Combine(d, "device"))).ToArray();
            HardDisk[] found = Hardware.GetHardDisk();
            Assert.Equal(disks.Length, found.Length);
            HardDisk first = found[0];
            string firstDir = disks.OrderBy(d => d).First();
            // The size file counts 512-byte sectors, so bytes = sectors × 512. The helper's first
            // disk is expected to be the one that sorts first by path.
            Assert.Equal(long.Parse(File.ReadAllText(Path.Combine(firstDir, "size")).Trim()) * 512, first.Size);
            Assert.False(string.IsNullOrEmpty(first.Model));
        }

        [Fact]
        public void GetSystemInfoDescribesThisMachineOrTheError()
        {
            DataTable info = Hardware.GetSystemInfo();
            string[] groups = info.Rows.Cast<DataRow>().Select(r => (string)r["Group"]).Distinct().ToArray();
            // A group of asterisk marks an error row, so the local query must produce none.
            Assert.DoesNotContain("*", groups);
            Assert.Equal(new[] { "操作系统", "计算机", "处理器", "时区", "内存配置" }, groups);
            Assert.Contains(info.Rows.Cast<DataRow>(), r => (string)r["Name"] == "计算机名" && (string)r["Value"] == Environment.MachineName);
            // The L2 size is listed with a trailing K, such as 1024K. It is stripped and the
            // number formatted with thousands separators, giving 1,024 KB.
            long l2 = long.Parse(File.ReadAllText("/sys/devices/system/cpu/cpu0/cache/index2/size").Trim().TrimEnd('K'));
            Assert.Contains(info.Rows.Cast<DataRow>(), r => (string)r["Name"] == "缓存大小" && (string)r["Value"] == l2.ToString("#,0") + " KB");

            // A host that cannot be reached yields a single error row instead of an exception.
            DataTable remote = Hardware.GetSystemInfo("unreachable-host.invalid", "u", "p");
            DataRow error = remote.Rows.Cast<DataRow>().Single();
            Assert.Equal("*", error["Group"]);
            Assert.Contains("RPC", (string)error["Value"]);
        }

        [Fact]
        public void CpuMonitorMeasuresLocalLoadOnly()
        {
            // Loopback names are measured locally whatever credentials are passed, while an
            // unreachable host returns -1 as text.
            int load = int.Parse(new CpuMonitor("127.0.0.1", "u", "p").GetCpuState());
            Assert.InRange(load, 0, 100);
            Assert.InRange(int.Parse(new CpuMonitor("localhost", null, null).GetCpuState()), 0, 100);
            Assert.Equal("-1", new CpuMonitor("unreachable-host.invalid", "u", "p").GetCpuState());
        }
    }
}
