/*
 * Stores objects as indented Json in UTF-8 files and reads them back with Newtonsoft.Json; a
 * relative path in Read, or an empty folder in Save, falls back to Config.MyJson_Path. Read lets
 * any exception from reading or parsing escape to the caller, while Save catches every exception,
 * logs it with the file name and returns false.
 */
using Newtonsoft.Json;
using RenvaZa.Log;
using System;
using System.IO;
using System.Text;

namespace RenvaZa.Json
{
    /// <summary>
    /// 以Json文件缓存对象；只给文件名或不给文件夹时，使用Config.MyJson_Path
    /// </summary>
    public static class CacheTools
    {
        /// <summary>
        /// 读取Json文件为对象，文件不存在时返回null
        /// </summary>
        public static T Read<T>(string path)
        {
            string fullPath = Path.IsPathRooted(path) ? path : Path.Combine(Config.MyJson_Path, path);
            if (!File.Exists(fullPath))
            {
                // For a reference type this is null; for a value type T it is that type's default,
                // such as 0 for int.
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(fullPath, Encoding.UTF8));
        }

        /// <summary>
        /// 保存对象为Json文件，成功返回true
        /// </summary>
        public static bool Save(object obj, string fileName, string filePath = "")
        {
            try
            {
                string folder = string.IsNullOrEmpty(filePath) ? Config.MyJson_Path : filePath;
                // Creates the folder and any missing parents; an existing folder is left as it is.
                Directory.CreateDirectory(folder);
                // A file of the same name is overwritten.
                File.WriteAllText(Path.Combine(folder, fileName), JsonConvert.SerializeObject(obj, Formatting.Indented), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error("保存Json文件出错：" + fileName, ex);
                return false;
            }
        }
    }
}
