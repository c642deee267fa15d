/*
 * Reads settings.json from the program directory into one shared JObject that every method uses,
 * so Load must run before Get or Save. A section whose name matches a parameter type's simple name
 * is copied into that type's public static properties. Save copies those properties back into the
 * same section and rewrites the whole file.
 */
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace TorviTro.Common.Config
{
    /// <summary>
    /// 程序目录下的配置文件settings.json：服务端地址，以及与参数类同名的各节（赋给该类的静态属性）
    /// </summary>
    public static class AppSettings
    {
        private static readonly string FilePath = Path.Combine(AppContext.BaseDirectory, "settings.json");
        private static JObject _settings;

        /// <summary>
        /// 读取配置文件，每个参数类取同名的节，节中每项赋给同名的静态属性
        /// </summary>
        public static void Load(params Type[] paramTypes)
        {
            _settings = JObject.Parse(File.ReadAllText(FilePath));
            foreach (var type in paramTypes)
            {
                foreach (var item in Section(type).Properties())
                {
                    var property = type.GetProperty(item.Name, BindingFlags.Public | BindingFlags.Static);
                    // Keys with no matching public static property are skipped. A value that
                    // cannot be converted to the property's type makes ToObject throw.
                    property?.SetValue(null, item.Value.ToObject(property.PropertyType));
                }
            }
        }

        /// <summary>
        /// 某节的某项，如 Get("ScanServer", "Port")
        /// </summary>
        public static string Get(string section, string key)
        {
            // A missing section makes the second indexer run on null and throw. A missing key
            // inside an existing section yields null.
            return (string)_settings[section][key];
        }

        /// <summary>
        /// 把参数类的静态属性写回同名的节（只写节中已有的项）并保存文件
        /// </summary>
        public static void Save(Type paramType)
        {
            foreach (var item in Section(paramType).Properties())
            {
                // Only keys already present in the section are updated. A key with no matching
                // static property is written as a null value.
                item.Value = new JValue(paramType.GetProperty(item.Name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null));
            }
            File.WriteAllText(FilePath, _settings.ToString());
        }

        private static JObject Section(Type type)
        {
            // Matches on the simple type name, so the type LoginConfigParam uses the section
            // LoginConfigParam. A missing section yields an empty JObject that is not attached to
            // the file, so Load sets nothing for that type and Save writes nothing.
            return _settings[type.Name] as JObject ?? new JObject();
        }
    }
}
