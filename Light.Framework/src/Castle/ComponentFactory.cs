using System;
using Light.Framework.Contract;
using IoC = Castle.Windsor;
using Castle.Core.Resource;
using Castle.Windsor.Configuration.Interpreters;

namespace Light.Framework.Castle
{
    /// <summary>
    /// All instances share one static Windsor container built from the application configuration;
    /// it is disposed with the last instance, and the next instance builds it again.
    /// </summary>
    public class ComponentFactory: IFactory, IDisposable
    {
        private static readonly object _syncRoot = new object();
        private static int _instances = 0;
        private bool _disposed = false;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ComponentFactory()
        {
            lock (_syncRoot)
                _instances++;
            // Ensure the main container is ready to use
            if (_container == null)
            {
                // Double-checked lock so concurrent first constructions build the container only
                // once.
                lock (_syncRoot)
                {
                    if (_container == null)
                        _container = new IoC.WindsorContainer(new XmlInterpreter(new ConfigResource()));
                }
            }
        }
        /// <summary>
        /// 获取指定类型的实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <returns>类型的实例</returns>
        public T Create<T>()
        {
            // Returns the type's default only when no container exists; resolve failures still
            // throw.
            if (_container != null)
                return _container.Resolve<T>();
            return default(T);
        }
        /// <summary>
        /// 获取指定键名的实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <returns>类型的实例</returns>
        public T Create<T>(string key)
        {
            if (_container != null)
                return _container.Resolve<T>(key);
            return default(T);
        }
        /// <summary>
        /// 获取指定类型的实例
        /// </summary>
        /// <returns></returns>
        public object Create(Type type)
        {
            if (_container != null)
                return _container.Resolve(type);
            return null;
        }
        /// <summary>
        /// 容器
        /// </summary>
        private static IoC.IWindsorContainer _container;
        /// <summary>
        /// 释放容器占用的空间
        /// </summary>
        public void Dispose()
        {
            lock (_syncRoot)
            {
                if (_disposed)
                    return;
                _disposed = true;
                if (--_instances == 0 && _container != null)
                {
                    _container.Dispose();
                    _container = null;
                }
            }
        }

    }
}
