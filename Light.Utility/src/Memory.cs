/*
 * Reads page-file, virtual and visible physical memory sizes from WMI's Win32_OperatingSystem
 * class into Memory objects. Only Get creates instances, because the constructor is private. After
 * that the values can only be read through the properties. A size that WMI leaves empty stays at
 * long.MinValue.
 */
using System.Collections.Generic;
using System.Management;

namespace Light.Utility
{
    public class Memory
    {
        #region Private Fields
        /// <summary>
        /// long.MinValue stands for a size WMI did not report; Get overwrites it only when the
        /// matching property value is non-null.
        /// </summary>
        private long _pageFileSize = long.MinValue;
        private long _physicalMemorySize = long.MinValue;
        private long _virtualMemorySize = long.MinValue;
        #endregion

        #region Private Constructors

        private Memory()
        {
        }

        #endregion          

        #region Public Properties

        /// <summary>
        /// Runs a fresh WMI query on each call; if the query fails, searcher.Get throws and nothing
        /// here catches it.
        /// </summary>
        internal static Memory[] Get()
        {
            List<Memory> memories = new List<Memory>();
            // Each returned WMI object becomes one Memory entry. No results give an empty array.
            // Win32_OperatingSystem holds the memory sizes (Win32_LogicalMemoryConfiguration is gone
            // from current Windows).
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            Memory memory;
            foreach (ManagementObject mo in searcher.Get())
            {
                memory = new Memory();
                if (mo.Properties["SizeStoredInPagingFiles"].Value != null)
                {
                    // The value is parsed from its string form and kept in the units WMI reports,
                    // with no conversion.
                    memory._pageFileSize = long.Parse(mo.Properties["SizeStoredInPagingFiles"].Value.ToString());
                }
                if (mo.Properties["TotalVirtualMemorySize"].Value != null)
                {
                    memory._virtualMemorySize = long.Parse(mo.Properties["TotalVirtualMemorySize"].Value.ToString());
                }
                if (mo.Properties["TotalVisibleMemorySize"].Value != null)
                {
                    memory._physicalMemorySize = long.Parse(mo.Properties["TotalVisibleMemorySize"].Value.ToString());
                }
                memories.Add(memory);
            }
            return memories.ToArray();
        }

        public long TotalPageFileSpace
        {
            get
            {
                return _pageFileSize;
            }
        }

        public long TotalPhysicalMemory
        {
            get
            {
                return _physicalMemorySize;
            }
        }

        public long TotalVirtualMemory
        {
            get
            {
                return _virtualMemorySize;
            }
        }
        #endregion
    }
}
