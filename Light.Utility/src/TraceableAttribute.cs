/*
 * Class-level attribute allowed once per class; the parameterless constructor leaves Name null.
 */
using System;

namespace Light.Utility
{
    /// <summary>
    /// 标记需要记录操作日志的实体，Name 为日志中的实体名称（为空时使用显示名称）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class TraceableAttribute : Attribute
    {
        public TraceableAttribute()
        {
        }

        public TraceableAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }
    }
}
