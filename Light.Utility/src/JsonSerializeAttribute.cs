/*
 * Two property attributes that steer JSON serialization: one replaces the property name with Key,
 * and the other excludes the property. Each may appear once per property.
 */
using System;

namespace Light.Utility
{
    /// <summary>
    /// JSON 序列化时以 Key 代替属性名
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class JsonSerializeAttribute : Attribute
    {
        public JsonSerializeAttribute(string key)
        {
            this.Key = key;
        }

        public string Key { get; set; }
    }

    /// <summary>
    /// JSON 序列化时忽略该属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class NonJsonSerializeAttribute : Attribute
    {
    }
}
