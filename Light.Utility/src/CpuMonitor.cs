/*
 * Polls processor load on a remote machine over WMI. The constructor only stores a
 * \\host\root\cimv2 scope with the given credentials and opens nothing. Each GetCpuState call
 * connects, queries Win32_Processor and returns LoadPercentage as text, or "-1" when the
 * connection throws.
 */
using System;
using System.Management;

namespace Light.Utility
{
    public class CpuMonitor
    {
        private ManagementScope scope;                      //ManagementScope为Microsoft Management提供WMI作用域
        public CpuMonitor(string hostIP, string userName, string password)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.Username = userName;
            options.Password = password;
            //用ManagementScope来获取远程机器的WMI，按照这样的格式来写
            scope = new ManagementScope("\\\\" + hostIP + "\\root\\cimv2", options);
        }

        public string GetCpuState()
        {
            string retStr = "";
            try
            { 
                 scope.Connect();
            }
            catch(Exception)
            {
                return "-1";
            }
           
            ObjectQuery objectQuery = new ObjectQuery("select * from Win32_Processor");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, objectQuery);
            ManagementObjectCollection collection = searcher.Get();

            //类似于数据查询后返回的记录集
            foreach (ManagementObject mObject in collection)
            {
                // Each pass overwrites retStr, so on a multi-processor host only the last
                // instance's load is returned; with no instances the result stays the empty
                // string.
                retStr = (mObject["LoadPercentage"]).ToString();
            }
            return retStr;//ObjectQuery主要用来编写WMI查询语句
        }
    }
}
