/*
 * Persists a log record to the Logs table, reusing Entity's key and timestamps and adding a type
 * and text content mapped to the FType and FContent columns. The class and several members carry
 * ImportField labels.
 */
using System;
using Castle.ActiveRecord;
using Light.Utility;

namespace Light.Framework.Model
{
    /// <summary>
    /// 记录系统相关信息。
    /// </summary>
    [Light.Utility.ImportField("日志")]
    [ActiveRecord("Logs")]
    public class Log : Entity
    {
        private LogType logType;
        /// <summary>
        /// 记录类型，包括新增、修改、删除等等（LogType枚举类）。
        /// </summary>
        [Property("FType")]       
        public LogType LogType
        {
            get
            {
                return logType;
            }
            set
            {
                logType = value;
            }
        }

        private string content;
        /// <summary>
        /// 日志内容。
        /// </summary>
        [Property("FContent")]
        [Light.Utility.ImportField("内容")]
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        /// <summary>
        /// The overridden Organization accessors use this class's own branch field, so the base
        /// organization field stays untouched on Log instances.
        /// </summary>
        private Organization branch;
        /// <summary>
        /// 对操作人所在的区域的引用。
        /// </summary>
        [Light.Utility.ImportField("区域")]
        public override Organization Organization
        {
            get { return branch; }
            set { branch = value; }
        }

        /// <summary>
        /// 日志发生时间。
        /// </summary>
        [Light.Utility.ImportField("记录时间")]
        public override DateTime TimeCreated
        {
            // Delegates to the base property, so the stored creation time is shared with Entity;
            // the override only adds an ImportField label.
            get
            {
                return base.TimeCreated;
            }
            set
            {
                base.TimeCreated = value;
            }
        }
    }
}
