/*
 * Stores system parameters addressed by string key. It reads one entity or just its value, or
 * reads all; it saves a single key/value pair or several entities, and deletes by key or by
 * entity.
 */
using System.Collections.Generic;
using Light.Framework.Model;
using Light.Utility;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 系统参数组件
    /// </summary>
    public interface ISysParameterComponent
    {
        SysParameter Get(string key);

        string GetValue(string key);

        IList<SysParameter> Get();

        OperateResult Save(string key, string value);

        OperateResult Save(params SysParameter[] models);

        OperateResult Delete(string key);

        OperateResult Delete(SysParameter model);
    }
}
