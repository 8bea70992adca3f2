/*
 * Process-wide key/value store reached through ServerApplication.Cache. The synchronized Hashtable
 * serializes writes, so threads can add and read without their own locking.
 */
using System.Collections;

namespace Light.Framework.Castle
{
    /// <summary>
    /// 应用程序内共享的缓存
    /// </summary>
    public class ApplicationCache
    {
        private readonly Hashtable items = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// 缓存的值，没有则为 null
        /// </summary>
        public object Get(string key)
        {
            return items[key];
        }

        /// <summary>
        /// 设置缓存的值，替换已有的值
        /// </summary>
        public void Add(string key, object value)
        {
            // The indexer overwrites an existing key where Hashtable.Add would throw. A null key
            // throws ArgumentNullException.
            items[key] = value;
        }
    }
}
