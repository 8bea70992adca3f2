/*
 * Reads the local machine's processors through the WMI class Win32_Processor and exposes each one
 * as a read-only CPU snapshot. Get builds one object per returned instance, copying text
 * properties through ReadText and parsing the clock speed and the L2 cache size as longs. Values
 * are captured once at creation and never refreshed.
 */
using System.Collections.Generic;
using System.Management;

namespace Light.Utility
{
    public class CPU
    {
        /// <summary>
        /// Stays long.MinValue when WMI returns null for the property, which keeps "not reported"
        /// distinct from a reported zero; _speed works the same way.
        /// </summary>
        private long _cache = long.MinValue;
        private string _caption = null;
        private string _id = null;
        private string _manufacturer = null;
        private long _speed = long.MinValue;

        /// <summary>
        /// Private, so instances come only from Get.
        /// </summary>
        private CPU()
        {
        }

        internal static CPU[] Get()
        {
            List<CPU> cpuList = new List<CPU>();
            ManagementObjectCollection instances = new ManagementClass("Win32_Processor").GetInstances();
            foreach (ManagementObject mObject in instances)
            {
                CPU cpu = new CPU();
                cpu._id = ReadText(mObject, "ProcessorId");
                cpu._manufacturer = ReadText(mObject, "Manufacturer");
                cpu._caption = ReadText(mObject, "Caption");

                object speed = mObject.Properties["MaxClockSpeed"].Value;
                if (speed != null)
                {
                    // Parses the value's string form, so any numeric WMI type is accepted; an
                    // unset property leaves _speed at long.MinValue.
                    cpu._speed = long.Parse(speed.ToString());
                }

                object cache = mObject.Properties["L2CacheSize"].Value;
                if (cache != null)
                {
                    cpu._cache = long.Parse(cache.ToString());
                }

                cpuList.Add(cpu);
            }
            return cpuList.ToArray();
        }

        //属性值为空时返回空字符串
        internal static string ReadText(ManagementObject mObject, string propertyName)
        {
            object value = mObject.Properties[propertyName].Value;
            return value != null ? value.ToString() : string.Empty;
        }

        public string Caption
        {
            get { return _caption; }
        }

        public long L2CacheSize
        {
            get { return _cache; }
        }

        public string Manufacturer
        {
            get { return _manufacturer; }
        }

        public long MaxClockSpeed
        {
            get { return _speed; }
        }

        public string ProcessorId
        {
            get { return _id; }
        }
    }
}
