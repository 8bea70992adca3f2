/*
 * Describes the machine's physical disks by querying WMI's Win32_DiskDrive class. The constructor
 * is private, so instances come only from Get, which builds one per drive. Get reads Model and
 * InterfaceType through CPU.ReadText and takes Size from the raw property value.
 */
using System.Collections.Generic;
using System.Management;

namespace Light.Utility
{
    public class HardDisk
    {
        private string _interfaceType = null;
        private string _model = null;
        /// <summary>
        /// Stays long.MinValue when WMI reports no Size, which marks the size as unknown rather
        /// than zero.
        /// </summary>
        private long _size = long.MinValue;

        private HardDisk()
        {
        }

        /// <summary>
        /// Queries WMI afresh on each call, and yields an empty array when no drives are listed.
        /// </summary>
        internal static HardDisk[] Get()
        {
            List<HardDisk> disks = new List<HardDisk>();
            ManagementObjectCollection instances = new ManagementClass("Win32_DiskDrive").GetInstances();
            foreach (ManagementObject mObject in instances)
            {
                HardDisk disk = new HardDisk();
                disk._model = CPU.ReadText(mObject, "Model");
                disk._interfaceType = CPU.ReadText(mObject, "InterfaceType");

                object size = mObject.Properties["Size"].Value;
                if (size != null)
                {
                    disk._size = long.Parse(size.ToString());
                }
                disks.Add(disk);
            }
            return disks.ToArray();
        }

        public string InterfaceType
        {
            get { return _interfaceType; }
        }

        public string Model
        {
            get { return _model; }
        }

        public long Size
        {
            get { return _size; }
        }
    }
}
