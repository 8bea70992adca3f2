/*
 * Per-property sorting metadata. Unless set, a property is sortable, has an empty display name and
 * has an Index of int.MaxValue.
 */
using System;

namespace Light.Utility
{
    /// <summary>
    /// 标记可排序的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class SortableAttribute : Attribute
    {
        private bool _sortable = true;
        private string _displayName = string.Empty;
        /// <summary>
        /// int.MaxValue is the largest int, so properties with no explicit Index come after any
        /// numbered ones when ordered by Index ascending.
        /// </summary>
        private int _index = int.MaxValue;

        public SortableAttribute()
        {
        }

        public SortableAttribute(string displayName)
        {
            this.DisplayName = displayName;
        }

        /// <summary>
        /// 是否可排序
        /// </summary>
        public bool Sortable
        {
            get { return _sortable; }
            set { _sortable = value; }
        }

        /// <summary>
        /// 显示名
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// 属性次序
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }
}
