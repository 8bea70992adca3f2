/*
 * Reads the connection named Light from the application's connectionStrings section. ProviderName
 * and ConnectionString each look the entry up again on every access, and each yields null when the
 * entry is absent instead of throwing.
 */
using System.Configuration;

namespace Light.Framework.Castle
{
    /// <summary>
    /// 配置文件中的连接设置
    /// </summary>
    public static class ApplicationSetting
    {
        /// <summary>
        /// 默认连接的名称
        /// </summary>
        public const string ConnectionName = "Light";

        /// <summary>
        /// 配置文件 connectionStrings 中该名称的设置，没有则为 null
        /// </summary>
        public static ConnectionStringSettings GetConnectionStringSettings(string name)
        {
            return ConfigurationManager.ConnectionStrings[name];
        }

        /// <summary>
        /// Provider invariant name taken from the default entry, or null when that entry is
        /// missing.
        /// </summary>
        public static string ProviderName
        {
            get
            {
                ConnectionStringSettings setting = GetConnectionStringSettings(ConnectionName);
                return setting != null ? setting.ProviderName : null;
            }
        }

        public static string ConnectionString
        {
            get
            {
                ConnectionStringSettings setting = GetConnectionStringSettings(ConnectionName);
                return setting != null ? setting.ConnectionString : null;
            }
        }
    }
}
