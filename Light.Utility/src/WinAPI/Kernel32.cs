using System.Text;
using System.Runtime.InteropServices;

namespace Light.Utility.WinAPI
{
    /// <summary>
    /// 类Kernel32 的摘要说明
    /// </summary>
    public class Kernel32
    {
        /// <summary>
        /// 断开一个已打开对象句柄的连接
        /// </summary>
        /// <param name="handle">对象句柄</param>
        /// <returns>是否断开成功</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(System.IntPtr handle);
        /// <summary>
        /// 释放指定的动态链接库(DLL)。 减少加载的DLL模块的引用计数,模块的引用计数为零时，将DLL从调用进程的地址空间中释放。
        /// </summary>
        /// <param name="hLibModule">模块句柄</param>
        /// <returns>若函数调用成功，则返回值为非零；若函数调用失败，则返回值为零。若要获取扩展错误信息，请调用GetLastError</returns>
        [DllImport("kernel32")]
        public static extern int FreeLibrary(int hLibModule);
        /// <summary>
        /// 用于从指定的 INI 文件中查找指定项的值
        /// </summary>
        /// <param name="section">小节名称</param>
        /// <param name="key">项名称</param>
        /// <param name="defaultValue">要复制的缺省的 ASCII 字符串。如果设为 NULL，则使用空字符串（""）作为缺省字符串</param>
        /// <param name="returnString">保存返回的字符缓冲区的指针</param>
        /// <param name="returnSize">装载到缓冲区的最大字符数</param>
        /// <param name="filename">初始化文件的名字。如果没有指定完全路径名，Windows 便在 Windows 目录中查找文件</param>
        /// <returns>返回读取文件的结果:
        ///<para>  - 复制到指定缓冲区里的字符串长度，</para>
        ///<para>　不包括空字符（Null）。如这个返回值为 nSize -1，则表示缓冲区太小，无法容纳全部信息。 </para>
        ///<para>　- 如资料未找到，便返回 lpDefault 参数指定的值 </para></returns>
        [DllImport("kernel32.DLL", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnString, int returnSize, string filename);
        /// <summary>
        /// 将指定的动态链接库（.dll）映射到调用进程的地址空间，也就是说如果指定的DLL不在地址空间内，那么利用该函数可以进行DLL的地址空间的映射
        /// </summary>
        /// <param name="lpLibFileName">指向以空值结尾的字符串的指针，该字符串包含模块（.dll 或 .exe 文件）的名称。
        ///<para>           如果在加载模块时，系统需要其它模块时，</para>
        ///<para>系统调用LoadLibrary函数一般直接使用 m.Name作为名名搜索文件，当然它是有一定的搜索顺序的，调用SetDllDirectory可以改变它的搜索顺序</para></param>
        /// <returns>如果函数调用成功，返回值是库模块的句柄。如果函数调用失败，则返回值为NULL。若要获取扩展错误信息，请调用GetLastError函数。</returns>
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        public static extern int LoadLibrary(string lpLibFileName);

        /// <summary>
        /// 将字符串复制到指定的INI文件中。
        /// </summary>
        /// <param name="section">小节名称</param>
        /// <param name="key">键名</param>
        /// <param name="value">要复制的以空终止的字符串值</param>
        /// <param name="filename">初始化文件文件名。如果没有指定的完成路径，Windows在Windows目录中搜索文件</param>
        /// <returns>nonzero如果成功,否则失败。</returns>
        [DllImport("kernel32.DLL", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WritePrivateProfileString(string section, string key, string value, string filename);
    }
}
