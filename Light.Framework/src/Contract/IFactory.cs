/*
 * Creates components by generic type, by generic type plus string key, or by runtime Type.
 */
using System;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 组件工厂
    /// </summary>
    public interface IFactory
    {
        T Create<T>();

        T Create<T>(string key);

        object Create(Type type);
    }
}
