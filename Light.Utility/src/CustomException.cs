/*
 * Exception carrying only a message; the Serializable mark lets it go through .NET serialization.
 */
using System;

namespace Light.Utility
{
    /// <summary>
    /// 业务异常，Message 直接显示给用户
    /// </summary>
    [Serializable]
    public class CustomException : Exception
    {
        public CustomException(string message) : base(message)
        {
        }
    }
}
