/*
 * Reads the English, Chinese and Russian .resx files from the working directory, stores each
 * file's data entries in a per-language key/value map, and collects the union of all keys. It then
 * writes LangExport.txt with one CSV row per key in sorted order. A missing file or key gives an
 * empty cell.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace TorviTro.Language.Properties.Langs
{
    /// <summary>
    /// 多语言文本导出工具，读取 .resx 文件并导出为 CSV 文本文件
    /// </summary>
    internal class LangExport
    {
        /// <summary>
        /// 程序入口：读取中、英、俄语言资源文件并导出为 LangExport.txt
        /// </summary>
        private static void Main()
        {
            // 语言文件路径映射
            Dictionary<string, string> resxFiles = new Dictionary<string, string>
            {
                { "en", "Lang.en.resx" },   // 英文
                { "zh", "Lang.resx" },      // 中文
                { "ru", "Lang.ru.resx" }    // 俄语
            };

            // 存储各语言文本项
            Dictionary<string, Dictionary<string, string>> langData = new Dictionary<string, Dictionary<string, string>>();

            // 存储所有 key 的集合
            HashSet<string> allKeys = new HashSet<string>();

            foreach (var lang in resxFiles)
            {
                string language = lang.Key;
                string filePath = lang.Value;
                Dictionary<string, string> dict = new Dictionary<string, string>();

                // A missing file is skipped without adding to langData, which is why the lookups
                // below check ContainsKey for the language before reading it.
                if (!File.Exists(filePath))
                {
                    Console.WriteLine("文件未找到: " + filePath);
                    continue;
                }

                // 加载 XML 文件
                var doc = XDocument.Load(filePath);
                // Descendants matches data elements at any depth; entries without a name attribute
                // or a value child are ignored.
                var dataElements = doc.Descendants("data");

                foreach (var data in dataElements)
                {
                    var nameAttr = data.Attribute("name");
                    var valueElement = data.Element("value");

                    if (nameAttr != null && valueElement != null)
                    {
                        string key = nameAttr.Value;
                        string value = valueElement.Value;
                        // Indexer assignment means a name repeated within one file keeps its last
                        // value instead of throwing.
                        dict[key] = value;
                        allKeys.Add(key);
                    }
                }

                langData[language] = dict;
            }

            // 导出为 CSV 文件
            using (StreamWriter writer = new StreamWriter("LangExport.txt"))
            {
                writer.WriteLine("Key,EN,ZH,RU"); // 写入表头

                // Each key appears once, even when only one language defines it; the others get
                // empty cells.
                foreach (var key in allKeys.OrderBy(k => k))
                {
                    string en = langData.ContainsKey("en") && langData["en"].ContainsKey(key) ? langData["en"][key] : "";
                    string zh = langData.ContainsKey("zh") && langData["zh"].ContainsKey(key) ? langData["zh"][key] : "";
                    string ru = langData.ContainsKey("ru") && langData["ru"].ContainsKey(key) ? langData["ru"][key] : "";

                    // Each cell is escaped separately, so the key a,b becomes "a,b" and the value
                    // say "hi" becomes "say ""hi""".
                    writer.WriteLine($"{Csv(key)},{Csv(en)},{Csv(zh)},{Csv(ru)}");
                }
            }

            Console.WriteLine("资源已成功导出到 LangExport.txt。");

            // A cell holding a comma, quote or line break is quoted, its quotes doubled, as CSV reads it.
            string Csv(string text) => text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
