/*
 * Builds a Group/Name/Value table describing a local or remote Windows machine from WMI queries,
 * and formats the byte, kilobyte and clock-speed figures for display. GetSystemInfo opens one
 * management scope and runs a fixed series of queries against it. Each returned object adds a
 * group of rows. formatSize and formatSpeed turn the raw numeric properties into readable text.
 * The three hardware getters simply forward to the Get method of the matching class.
 */
namespace Light.Utility
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Management;
    using System.Security.Permissions;

    [PermissionSet(SecurityAction.LinkDemand)]
    public class Hardware
    {
        public static CPU[] GetCPU()
        {
            return CPU.Get();
        }

        public static HardDisk[] GetHardDisk()
        {
            return HardDisk.Get();
        }

        public static Memory[] GetMemory()
        {
            return Memory.Get();
        }

        /// <summary>
        /// Queries the local machine with the current user's credentials, because a null machine
        /// name becomes "localhost" and a null user name leaves the connection options empty.
        /// </summary>
        public static DataTable GetSystemInfo()
        {
            return GetSystemInfo(null, null, null);
        }

        public static DataTable GetSystemInfo(string machineName, string username, string password)
        {
            DataTable table = new DataTable("SystemInfo");
            table.Columns.Add("Group", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Value", typeof(string));
            // On Win32S, Windows 9x and CE the method runs no query and returns a table holding
            // one row, with group "*" and an error message.
            if (((Environment.OSVersion.Platform == PlatformID.Win32S) || (Environment.OSVersion.Platform == PlatformID.Win32Windows)) || (Environment.OSVersion.Platform == PlatformID.WinCE))
            {
                table.Rows.Add(new object[] { "*", "错误", "特征在当前系统不受支持。" });
                table.AcceptChanges();
                return table;
            }
            if (string.IsNullOrEmpty(machineName))
            {
                machineName = "localhost";
            }
            // Credentials are set only when a user name is given, so the password is ignored when
            // the user name is empty.
            ConnectionOptions options = new ConnectionOptions();
            if (!string.IsNullOrEmpty(username))
            {
                options.Username = username;
                options.Password = password;
            }
            // The scope points at the root\cimv2 namespace on the target machine, and every query
            // below shares it.
            ManagementScope scope = new ManagementScope(@"\\" + machineName + @"\root\cimv2", options);
            // Queries run in a fixed order. If any of them throws, for example on a connection or
            // access failure or when a null numeric property reaches ToString or long.Parse, the
            // remaining queries are skipped. The rows already added are kept, and one "*" row with
            // the exception message is appended.
            try
            {
                string group;
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                foreach (ManagementObject managementObject in new ManagementObjectSearcher(scope, query).Get())
                {
                    group = "操作系统";
                    table.Rows.Add(new object[] { group, "操作系统", managementObject["Caption"] });
                    table.Rows.Add(new object[] { group, "版本", managementObject["Version"] });
                    table.Rows.Add(new object[] { group, "制造商", managementObject["Manufacturer"] });
                    table.Rows.Add(new object[] { group, "计算机名", managementObject["csname"] });
                    table.Rows.Add(new object[] { group, "Windows 目录", managementObject["WindowsDirectory"] });
                    table.Rows.Add(new object[] { group, "产品序号", managementObject["SerialNumber"] });
                }
                query = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");
                foreach (ManagementObject managementObject in new ManagementObjectSearcher(scope, query).Get())
                {
                    group = "计算机";
                    table.Rows.Add(new object[] { group, "制造商", managementObject["Manufacturer"] });
                    table.Rows.Add(new object[] { group, "型号", managementObject["model"] });
                    table.Rows.Add(new object[] { group, "类型", managementObject["SystemType"] });
                    // TotalPhysicalMemory is a byte count, so formatSize divides it by 1024. An
                    // 8589934592-byte machine shows "8,388,608 KB".
                    table.Rows.Add(new object[] { group, "物理内存", formatSize(long.Parse(managementObject["totalphysicalmemory"].ToString()), false) });
                    table.Rows.Add(new object[] { group, "工作组/域", managementObject["Domain"] });
                    table.Rows.Add(new object[] { group, "用户", managementObject["UserName"] });
                }
                query = new ObjectQuery("SELECT * FROM Win32_processor");
                foreach (ManagementObject managementObject in new ManagementObjectSearcher(scope, query).Get())
                {
                    group = "处理器";
                    table.Rows.Add(new object[] { group, "制造商", managementObject["Manufacturer"] });
                    table.Rows.Add(new object[] { group, "类型", managementObject["Caption"] });
                    // MaxClockSpeed is in MHz. formatSpeed turns 2400 into "2.4G Hz".
                    table.Rows.Add(new object[] { group, "运行速度", formatSpeed(long.Parse(managementObject["MaxClockSpeed"].ToString())) });
                    // L2CacheSize is already in KB, so formatSize only formats it.
                    table.Rows.Add(new object[] { group, "缓存大小", formatSize(long.Parse(managementObject["L2CacheSize"].ToString()), true) });
                }
                query = new ObjectQuery("SELECT * FROM Win32_bios");
                foreach (ManagementObject managementObject in new ManagementObjectSearcher(scope, query).Get())
                {
                    group = "BIOS";
                    table.Rows.Add(new object[] { group, "BIOS", managementObject["Caption"] });
                    table.Rows.Add(new object[] { group, "版本", managementObject["version"] });
                }
                query = new ObjectQuery("SELECT * FROM Win32_timezone");
                foreach (ManagementObject managementObject in new ManagementObjectSearcher(scope, query).Get())
                {
                    group = "时区";
                    table.Rows.Add(new object[] { group, "时区", managementObject["Caption"] });
                }
                // Win32_OperatingSystem holds the memory sizes (Win32_LogicalMemoryConfiguration is
                // gone from current Windows).
                query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                foreach (ManagementObject managementObject in new ManagementObjectSearcher(scope, query).Get())
                {
                    group = "内存配置";
                    // These three Win32_OperatingSystem sizes are reported in KB, hence the true
                    // flag on each call.
                    table.Rows.Add(new object[] { group, "页面文件", formatSize(long.Parse(managementObject["SizeStoredInPagingFiles"].ToString()), true) });
                    table.Rows.Add(new object[] { group, "虚拟内存", formatSize(long.Parse(managementObject["TotalVirtualMemorySize"].ToString()), true) });
                    table.Rows.Add(new object[] { group, "物理内存", formatSize(long.Parse(managementObject["TotalVisibleMemorySize"].ToString()), true) });
                }
                query = new ObjectQuery("SELECT * FROM Win32_NetworkConnection");
                foreach (ManagementObject managementObject in new ManagementObjectSearcher(scope, query).Get())
                {
                    group = "网络";
                    table.Rows.Add(new object[] { group, "连接", managementObject["Name"] });
                }
                query = new ObjectQuery("SELECT * FROM Win32_VideoController");
                foreach (ManagementObject managementObject in new ManagementObjectSearcher(scope, query).Get())
                {
                    group = "显示设备";
                    table.Rows.Add(new object[] { group, "适配器", managementObject["Name"] });
                    table.Rows.Add(new object[] { group, "芯片", managementObject["VideoProcessor"] });
                    table.Rows.Add(new object[] { group, "模式", managementObject["VideoModeDescription"] });
                    // A controller with no AdapterRAM value gets the text "NONE" rather than
                    // reaching long.Parse, which would throw and end the whole report.
                    if (managementObject["AdapterRAM"] == null)
                    {
                        table.Rows.Add(new object[] { group, "内存", "NONE" });
                    }
                    else
                    {
                        // AdapterRAM is in bytes. 268435456 becomes "262,144 KB".
                        table.Rows.Add(new object[] { group, "内存", formatSize(long.Parse(managementObject["AdapterRAM"].ToString()), false) });
                    }
                    table.Rows.Add(new object[] { group, "适配器字符串", managementObject["PNPDeviceID"] });
                    table.Rows.Add(new object[] { group, "状态", managementObject["Status"] });
                }
            }
            catch (Exception exception)
            {
                table.Rows.Add(new object[] { "*", "异常", exception.Message });
            }
            // AcceptChanges marks every added row as unchanged, so callers see no pending row
            // additions.
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// A byte count under 1024 prints as "0 KB" (only for 0) or "1 KB". Otherwise the value is
        /// divided by 1024 unless booleanFormatOnly is set (the value is already in KB, so 512 gives
        /// "512 KB"). Example: 1536000 gives 1500, which prints as "1,500.00" and then "1,500 KB".
        /// </summary>
        private static string formatSize(long lSize, bool booleanFormatOnly)
        {
            string str = "";
            NumberFormatInfo provider = new NumberFormatInfo();
            long kb = 0L;
            if (!booleanFormatOnly && lSize < 1024)
            {
                if (lSize == 0L)
                {
                    str = "0";
                }
                else
                {
                    str = "1";
                }
                return str + " KB";
            }
            if (!booleanFormatOnly)
            {
                kb = lSize / 1024;
            }
            else
            {
                kb = lSize;
            }
            // The "n" format with an invariant-style NumberFormatInfo always yields two decimals
            // on whole numbers. Removing ".00" leaves only the grouped integer.
            str = kb.ToString("n", provider).Replace(".00", "");
            return str + " KB";
        }

        /// <summary>
        /// The value is taken as MHz. Below 1000 it prints as an integer, for example 800 gives
        /// "800M Hz". Otherwise it is divided by 1000 as a float and printed in the current
        /// culture, so 3200 gives "3.2G Hz".
        /// </summary>
        private static string formatSpeed(long lSpeed)
        {
            if (lSpeed < 1000)
            {
                return lSpeed.ToString() + "M Hz";
            }
            return (lSpeed / 1000f).ToString() + "G Hz";
        }
    }
}
