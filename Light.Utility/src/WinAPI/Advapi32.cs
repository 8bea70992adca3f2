/*
 * Declares P/Invoke entry points in advapi32.dll for logging a user on and duplicating an access
 * token. Both return int, where nonzero means success.
 */
using System.Runtime.InteropServices;

namespace Light.Utility.WinAPI
{
    /// <summary>
    /// 类Advapi32 的摘要说明
    /// </summary>
    public class Advapi32
    {
        /// <summary>
        /// 复制访问令牌
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int DuplicateToken(System.IntPtr hToken, int impersonationLevel, ref System.IntPtr hNewToken);

        /// <summary>
        /// Declared without SetLastError, so the error code of a failed call is not captured for
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int LogonUser(string lpszUserName, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref System.IntPtr phToken);
    }
}
