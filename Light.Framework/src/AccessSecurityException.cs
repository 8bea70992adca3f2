/*
 * Defines the security exception that AccessPermission.Demand throws when access is denied. The
 * constructors either take a caller message or fall back to a fixed denial message, optionally
 * wrapping an inner exception.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Security;

namespace Light.Framework
{
    [Serializable]
    [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
    public class AccessSecurityException : SecurityException
    {
        public AccessSecurityException(string message)
            : base(message)
        { }
        /// <summary>
        /// Used when no specific reason is given; it reuses the same default text as the
        /// inner-exception overload.
        /// </summary>
        public AccessSecurityException()
            : base("因为违背安全策略或将要执行的操作未获授权，用户访问已被拒绝。")
        { }
        public AccessSecurityException(Exception inner)
            : base("因为违背安全策略或将要执行的操作未获授权，用户访问已被拒绝。", inner)
        { }
        public AccessSecurityException(string message, Exception inner)
            : base(message,inner)
        { }
        /// <summary>
        /// Deserialization constructor, needed so the serializable exception can be rebuilt across
        /// a serialization boundary.
        /// </summary>
        protected AccessSecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
