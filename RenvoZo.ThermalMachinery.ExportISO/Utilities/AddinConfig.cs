/*
 * Reads settings from the add-in assembly's own config file next to its DLL instead of the host's.
 * Each property opens the file again on every read, and a missing key makes the indexer return
 * null, so the property throws NullReferenceException.
 */
using System.Configuration;
using System.Reflection;

namespace RenvoZo.ThermalMachinery.ExportISO.Utilities
{
    /// <summary>
    /// 读取插件自己的配置文件（程序集路径加".config"），而不是宿主程序的配置
    /// </summary>
    public static class AddinConfig
    {
        private static Configuration Open()
        {
            return ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap
                {
                    ExeConfigFilename = Assembly.GetExecutingAssembly().Location + ".config"
                },
                ConfigurationUserLevel.None);
        }

        /// <summary>
        /// 人员数据库连接字符串（StaffSql）
        /// </summary>
        public static string StaffConnectionString => Open().ConnectionStrings.ConnectionStrings["StaffSql"].ConnectionString;

        /// <summary>
        /// ISO模板所在的共享目录（IsoTemplateShare）
        /// </summary>
        public static string IsoTemplateShare => Open().AppSettings.Settings["IsoTemplateShare"].Value;
    }
}
