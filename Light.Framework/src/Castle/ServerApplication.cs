/*
 * Static entry point for the framework's shared state. Start must run once before any entity
 * access, because it initializes ActiveRecord with this assembly plus any assemblies the caller
 * passes. The signed-in user is kept per thread, while the component factory, cache and logger are
 * single instances for the whole process.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Castle.ActiveRecord;
using Light.Framework.Contract;

namespace Light.Framework.Castle
{
    /// <summary>
    /// 应用程序的共享状态：当前用户、组件工厂、缓存与日志
    /// </summary>
    public static class ServerApplication
    {
        /// <summary>
        /// Because the field is ThreadStatic, each thread sees its own user. A thread that never
        /// set a user reads null, so Logger writes that thread's rows without an organization.
        /// </summary>
        [ThreadStatic]
        private static IUser user;
        private static ComponentFactory componentFactory;
        private static readonly ApplicationCache cache = new ApplicationCache();
        private static readonly Logger logger = new Logger();

        /// <summary>
        /// 启动：映射 Light.Framework 及调用者程序集中的实体
        /// </summary>
        public static void Start(params Assembly[] assemblies)
        {
            // This assembly always comes first, so the framework's own entities such as Log are
            // mapped even when Start is called with no arguments.
            ActiveRecordStarter.Initialize(new[] { typeof(ServerApplication).Assembly }.Concat(assemblies).ToArray());
        }

        /// <summary>
        /// 当前线程登录的用户
        /// </summary>
        public static IUser User
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static ComponentFactory ComponentFactory
        {
            get
            {
                if (componentFactory == null)
                {
                    componentFactory = new ComponentFactory();
                }
                return componentFactory;
            }
        }

        public static ApplicationCache Cache
        {
            get { return cache; }
        }

        public static Logger Logger
        {
            get { return logger; }
        }

        /// <summary>
        /// 是否永久授权。此处没有授权，总是 false
        /// </summary>
        public static bool IsPermanent
        {
            get { return false; }
        }

        /// <summary>
        /// 将实体（或列表中的每个实体）从仍打开的会话中驱除
        /// </summary>
        public static void Evit(object obj)
        {
            // A list is evicted item by item; anything else, including a single entity, is evicted
            // as one object.
            IEnumerable list = obj as IEnumerable;
            if (list != null)
            {
                foreach (object item in list)
                {
                    ActiveRecordMediator.Evict(item);
                }
            }
            else
            {
                ActiveRecordMediator.Evict(obj);
            }
        }
    }
}
