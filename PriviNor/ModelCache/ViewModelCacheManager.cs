/*
 * Saves the values of view-model properties marked with CachePropertyAttribute to a JSON file, and
 * restores them later. The file is named after ICacheable.CacheKey and sits in a Cache folder
 * under the application base directory. Save copies readable marked properties into a
 * name-to-value dictionary and writes it out. Load reads that dictionary back and assigns writable
 * marked properties by name, converting each value to the property's type. GetCacheFilePath builds
 * the same path, so Save, Load and any watcher agree on which file is meant.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PriviNor.ModelCache
{
    public static class ViewModelCacheManager
    {
        // 缓存目录
        private static string CacheDir => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache");

        /// <summary>
        /// 保存 ViewModel 中所有标记属性的当前值
        /// </summary>
        public static void Save(ICacheable vm)
        {
            if (!Directory.Exists(CacheDir))
                Directory.CreateDirectory(CacheDir);

            var data = new Dictionary<string, object>();
            var properties = vm.GetType().GetProperties()
                .Where(p => Attribute.IsDefined(p, typeof(CachePropertyAttribute)) && p.CanRead);

            foreach (var prop in properties)
            {
                // Enums are stored by their name, so a value named Large is written as "Large" and
                // Load turns it back with Enum.Parse; all other values go to Json.NET as they are.
                object value = prop.GetValue(vm);
                // 枚举转为字符串保存，便于反序列化
                if (value is Enum enumVal)
                    data[prop.Name] = enumVal.ToString();
                else
                    data[prop.Name] = value;
            }

            string json = JsonConvert.SerializeObject(data, Formatting.Indented);
            File.WriteAllText(Path.Combine(CacheDir, vm.CacheKey + ".json"), json);
        }

        /// <summary>
        /// 从缓存文件加载并赋值给 ViewModel 的标记属性
        /// </summary>
        public static void Load(ICacheable vm)
        {
            string filePath = Path.Combine(CacheDir, vm.CacheKey + ".json");
            if (!File.Exists(filePath))
                return;

            string json = File.ReadAllText(filePath);
            var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            if (data == null) return;

            var properties = vm.GetType().GetProperties()
                .Where(p => Attribute.IsDefined(p, typeof(CachePropertyAttribute)) && p.CanWrite);

            foreach (var prop in properties)
            {
                // Properties that are absent from the file keep their current values.
                if (!data.TryGetValue(prop.Name, out object rawValue))
                    continue;

                // A value that fails to convert leaves that property unchanged, and the loop moves
                // on to the next property. This includes a null stored for an enum property, whose
                // ToString call throws.
                try
                {
                    if (prop.PropertyType.IsEnum)
                    {
                        // 将字符串转为枚举
                        object enumVal = Enum.Parse(prop.PropertyType, rawValue.ToString());
                        prop.SetValue(vm, enumVal);
                    }
                    else
                    {
                        // Json.NET returns untyped values such as long, double or JArray.
                        // Serializing the value again and deserializing it to the property type
                        // turns, for example, a stored 5 held as long into an int property's 5.
                        object safeValue = JsonConvert.DeserializeObject(
                            JsonConvert.SerializeObject(rawValue),
                            prop.PropertyType);
                        prop.SetValue(vm, safeValue);
                    }
                }
                catch
                {
                    // 单条可忽略
                }
            }
        }

        /// <summary>
        /// 获取缓存文件路径（供监听使用）
        /// </summary>
        public static string GetCacheFilePath(ICacheable vm)
        {
            return Path.Combine(CacheDir, vm.CacheKey + ".json");
        }
    }
}
