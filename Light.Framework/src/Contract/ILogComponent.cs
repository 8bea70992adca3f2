/*
 * Log component whose extra Search overload takes a LogType alongside the usual paging arguments
 * and out total.
 */
using System.Collections.Generic;
using Light.Framework.Model;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 日志组件
    /// </summary>
    public interface ILogComponent : IComponent<Log>
    {
        IList<Log> Search(SearchArgs args, int pageIndex, int pageSize, out int totalResult, LogType type);
    }
}
