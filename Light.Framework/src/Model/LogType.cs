/*
 * Kinds of log row. Each Description is the text the example prints in brackets for a log entry.
 */
using System.ComponentModel;

namespace Light.Framework.Model
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum LogType
    {
        [Description("登录")]
        Login,
        [Description("操作")]
        Operation,
        [Description("错误")]
        Error
    }
}
