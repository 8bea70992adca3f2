/*
 * Marks a class or property for import and export, at most once per target. The parameterless
 * constructor leaves Name null.
 */
using System;

namespace Light.Utility
{
    /// <summary>
    /// 标记导入导出字段，Name 为列名（类上为表名）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ImportFieldAttribute : Attribute
    {
        public ImportFieldAttribute()
        {
        }

        public ImportFieldAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }
    }
}
