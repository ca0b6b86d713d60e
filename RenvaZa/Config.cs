/*
 * Builds per-user folder paths under the roaming application-data directory, each rooted at a
 * folder named by SolutionName. Every path getter recomputes its path on each read and creates the
 * directory if it is missing, so callers can write to the result without checking it first. The
 * log folder sits directly under that root, while the other folders sit under its Config
 * subfolder.
 */
using System;
using System.IO;

namespace RenvaZa
{
    public class Config
    {
        /// <summary>
        /// 解决方案名称
        /// </summary>
        public static string SolutionName = "LORSAZASystem";

        /// <summary>
        /// As a const, this value is copied into calling assemblies when they compile, so changing
        /// it means rebuilding those callers too.
        /// </summary>
        public const string db_password = "YOUR_DB_PASSWORD";

        /// <summary>
        /// 存放相对路径位置
        /// </summary>
        public static string MyDB_Path
        {
            get
            {
                // With ApplicationData at C:\Data and the default SolutionName, this gives
                // C:\Data\LORSAZASystem\Config\DB.
                string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), $@"{SolutionName}\Config\DB");
                // CreateDirectory also creates any missing parents, so the first read on a new
                // profile builds the whole chain.
                if (!Directory.Exists(dbPath))
                {
                    //path doesnt exist
                    Directory.CreateDirectory(dbPath);
                }

                return dbPath;
            }
        }

        /// <summary>
        /// 存放图片路径
        /// </summary>
        public static string MyImage_Path
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), $@"{SolutionName}\Config\Image");
                if (!Directory.Exists(path))
                {
                    //path doesnt exist
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }

        /// <summary>
        /// 存放Json路径
        /// </summary>
        public static string MyJson_Path
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), $@"{SolutionName}\Config\Json");
                if (!Directory.Exists(path))
                {
                    //path doesnt exist
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }

        /// <summary>
        /// 存放Log路径
        /// </summary>
        public static string MyLog_Path
        {
            get
            {
                // Unlike the other paths, this one has no Config segment.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), $@"{SolutionName}\Log");
                if (!Directory.Exists(path))
                {
                    //path doesnt exist
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }


        /// <summary>
        /// Excel转换保存路径
        /// </summary>
        public static string MyXMLDataSave_Path
        {
            get
            {
                // Plain concatenation here gives the same form as the interpolated strings above,
                // for example C:\Data\LORSAZASystem\Config\XML.
                string savePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SolutionName + "\\Config\\XML");

                if (!Directory.Exists(savePath))
                {
                    //path doesnt exist
                    Directory.CreateDirectory(savePath);
                }
                return savePath;
            }
        }
    }
}
