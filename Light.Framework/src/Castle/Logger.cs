/*
 * Persists log rows immediately. Each public method fixes the LogType and passes the content to
 * Write. Write stamps the Organization of the current thread's user, or null when no user is
 * signed in on that thread, and inserts the Log through EntityMediator.
 */
using Light.Framework.Contract;
using Light.Framework.Model;

namespace Light.Framework.Castle
{
    /// <summary>
    /// 写入日志表，日志归属当前用户的机构
    /// </summary>
    public class Logger
    {
        public void LogError(string content)
        {
            Write(LogType.Error, content);
        }

        public void LogOperation(string content)
        {
            Write(LogType.Operation, content);
        }

        public void LogLogin(string content)
        {
            Write(LogType.Login, content);
        }

        private static void Write(LogType type, string content)
        {
            IUser user = ServerApplication.User;
            Log log = new Log { LogType = type, Content = content, Organization = user != null ? user.Organization : null };
            EntityMediator<Log>.Create(log);
        }
    }
}
