/*
 * Converts a template map between XML and objects. Reading parses every Block element into a
 * ShapeConfigBean, then every Group element into a GroupConfigBean. Each group's children are
 * looked up by name among items parsed before it, and both dictionaries are returned in a
 * MapConfigBean. Saving goes the other way, from live BlockBean and GroupBean objects to a Map
 * root with Blocks and Groups sections. The plain and encrypted entry points share ReadConfig and
 * SaveConfig. They differ only in how the XML text reaches or leaves the file; the encrypted ones
 * pass it through EncryptionUtil with MapParams.ConfigKey.
 */
using System;
using System.Xml;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;
using TorviTro.Main.Views.Map.Utils;
using TorviTro.Main.Views.Map.Controllers.Groups;
using TorviTro.Main.Views.Map.Controllers.Shapes;
using TorviTro.Main.Views.Map.Controllers.Beans;
using TorviTroCommon.Common.Encryption;

namespace TorviTro.Main.Views.Map.Controllers.Config
{
    public class ShapeConfigUtil
    {
        /// <summary>
        /// 读取xml配置(未加密)
        /// </summary>
        /// <param name="path">配置文件路径</param>
        public static MapConfigBean? ReadXmlConfig(string path)
        {
            // XmlDocument.Load opens the file itself and throws on a missing file or malformed
            // XML; nothing here catches it, so callers see the exception.
            var doc = new XmlDocument();
            doc.Load(path);
            return ReadConfig(doc);

        }

        /// <summary>
        /// 读取加密的配置
        /// </summary>
        /// <param name="path">配置文件路径</param>
        public static MapConfigBean? ReadEncryptionConfig(string path)
        {
            // The whole file is read as text and decrypted before parsing, so the decrypted string
            // must be a complete XML document for LoadXml to accept it.
            var data = FileUtil.ReadFile(path);
            data = EncryptionUtil.Decrypt(data, MapParams.ConfigKey);
            var doc = new XmlDocument();
            doc.LoadXml(data);
            return ReadConfig(doc);
        }

        //读取配置实体内容
        private static MapConfigBean ReadConfig(XmlDocument doc)
        {
            // Both dictionaries are keyed by the Name attribute, so a repeated block name or a
            // repeated group name makes Dictionary.Add throw ArgumentException and the load fails.
            var shapeDic = new Dictionary<string, ShapeConfigBean>();
            var groupDic = new Dictionary<string, GroupConfigBean>();

            // GetElementsByTagName searches the whole document, so Block elements are found
            // wherever they sit. All blocks are parsed before any group, so a group can refer to
            // any block regardless of element order.
            var list = doc.GetElementsByTagName("Block");
            foreach (XmlNode node in list)
            {
                if (node.Attributes == null) continue;
                // Every attribute except Color is required. The indexer returns null for a missing
                // attribute, so reading Value throws NullReferenceException and aborts the whole
                // load.
                var name = node.Attributes["Name"].Value;
                var text = node.Attributes["Text"].Value;
                var content = node.Attributes["Content"].Value;
                // double.Parse and int.Parse use the current culture, as do the ToString calls in
                // SaveConfig, and they throw FormatException on text that is not a number.
                var x = double.Parse(node.Attributes["X"].Value);
                var y = double.Parse(node.Attributes["Y"].Value);
                var width = double.Parse(node.Attributes["Width"].Value);
                var height = double.Parse(node.Attributes["Height"].Value);
                var direction = node.Attributes["TextDirection"].Value;
                var type = node.Attributes["Type"].Value;
                var fontSize = int.Parse(node.Attributes["FontSize"].Value);
                string? color = null;
                // Color is the only optional attribute. When it is absent or empty, Gray is used.
                if (node.Attributes["Color"] != null)
                {
                    color = node.Attributes["Color"].Value;
                }

                // X and Y are shifted by BlockBean.Offset (50, 20): an element with X="10" Y="5"
                // gives Location (60, 25). TextDirection or Type text that does not parse falls
                // back to Dock.Top and BlockType.Text instead of failing.
                var shapeConfig = new ShapeConfigBean()
                {
                    Name = name,
                    Text = text,
                    Content = content,
                    Size = new Size(width, height),
                    Location = new Point(x + BlockBean.Offset.X, y + BlockBean.Offset.Y),
                    TextDirection = Enum.TryParse(direction, out Dock result) ? result : Dock.Top,
                    Block = Enum.TryParse(type, out BlockType blockType) ? blockType : BlockType.Text,
                    Color = GetColorByString(color),
                    FontSize = fontSize
                };
                shapeDic.Add(name, shapeConfig);
            }

            list = doc.GetElementsByTagName("Group");
            foreach (XmlNode node in list)
            {
                if (node.Attributes == null) continue;
                var name = node.Attributes["Name"].Value;
                var text = node.Attributes["Text"].Value;
                var x = double.Parse(node.Attributes["X"].Value);
                var y = double.Parse(node.Attributes["Y"].Value);
                var width = double.Parse(node.Attributes["Width"].Value);
                var height = double.Parse(node.Attributes["Height"].Value);
                // Group coordinates are used as written, without the block Offset.
                var group = new GroupConfigBean()
                {
                    Name = name,
                    Text = text,
                    Location = new Point(x, y),
                    Size = new Size(width, height)
                };
                if (node.HasChildNodes)
                {
                    // Each child element's Name is looked up in the items collected so far. A
                    // group is found only if its element came earlier in the document, because
                    // groupDic fills as this loop runs. Names that match nothing are skipped
                    // without error.
                    foreach (XmlNode cNode in node.ChildNodes)
                    {
                        var cName = cNode.Attributes["Name"].Value;
                        // Block names are checked before group names, so a name shared by a block
                        // and a group resolves to the block.
                        if (shapeDic.ContainsKey(cName))
                        {
                            group.AddChild(shapeDic[cName]);
                        }
                        else if (groupDic.ContainsKey(cName))
                        {
                            group.AddChild(groupDic[cName]);
                        }
                    }
                }

                // The group is registered only after its children are resolved, so it can never
                // list itself as a child.
                groupDic.Add(name, group);
            }

            return new MapConfigBean(shapeDic, groupDic);
        }

        /// <summary>
        /// 保存xml配置(未加密)
        /// </summary>
        /// <param name="shapeList">图形列表</param>
        /// <param name="path">输出路径</param>
        /// <param name="groupList"></param>
        /// <returns></returns>
        public static bool SaveXmlConfig(List<ShapeBase> shapeList, List<GroupBean> groupList, string path)
        {
            // Returns false only for a null shape list. groupList is iterated without a check, so
            // it must not be null, and a write failure in Save surfaces as an exception rather
            // than false.
            if (shapeList == null) return false;
            var doc = SaveConfig(shapeList, groupList);
            doc.Save(path);
            return true;
        }

        /// <summary>
        /// 保存加密的配置
        /// </summary>
        /// <param name="shapeList">图形列表</param>
        /// <param name="path">输出路径</param>
        /// <param name="groupList"></param>
        /// <returns></returns>
        public static bool SaveEncryptionConfig(List<ShapeBase> shapeList, List<GroupBean> groupList, string path)
        {
            // Same contract as SaveXmlConfig; the document is serialized with OuterXml into one
            // string before encryption.
            if (shapeList == null) return false;

            //将图形信息转换成Xml格式的字符
            var doc = SaveConfig(shapeList, groupList);
            var xmlData = doc.OuterXml;

            //加密
            var str = EncryptionUtil.Encrypt(xmlData, MapParams.ConfigKey);

            //写入文件
            FileUtil.WriteFile(str, path);
            return true;
        }

        /// <summary>
        /// 保存xml配置
        /// </summary>
        /// <param name="shapeList"></param>
        /// <param name="groupList"></param>
        /// <returns></returns>
        private static XmlDocument SaveConfig(List<ShapeBase> shapeList, List<GroupBean> groupList)
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            var root = doc.CreateElement("Map");
            var blocksNode = doc.CreateElement("Blocks");
            foreach (var shape in shapeList)
            {
                // Only BlockBean shapes are written; any other ShapeBase in the list, such as a
                // GroupBean, is skipped here because groups are written from groupList.
                if (shape is not BlockBean block) continue;
                var node = doc.CreateElement("Block");
                node.SetAttributeNode(Attr(doc, "Name", block.Name));
                node.SetAttributeNode(Attr(doc, "Text", block.Text));
                node.SetAttributeNode(Attr(doc, "Content", block.Content));
                node.SetAttributeNode(Attr(doc, "X", block.Location.X.ToString()));
                node.SetAttributeNode(Attr(doc, "Y", block.Location.Y.ToString()));
                node.SetAttributeNode(Attr(doc, "Width", block.Size.Width.ToString()));
                node.SetAttributeNode(Attr(doc, "Height", block.Size.Height.ToString()));
                node.SetAttributeNode(Attr(doc, "TextDirection", block.TextDirection.ToString()));
                node.SetAttributeNode(Attr(doc, "Type", block.Type.ToString()));
                // A null Color is written as an empty attribute, which GetColorByString reads back
                // as Gray.
                node.SetAttributeNode(Attr(doc, "Color", block.Color?.ToString() ?? ""));
                node.SetAttributeNode(Attr(doc, "FontSize", block.FontSize.ToString()));
                blocksNode.AppendChild(node);
            }

            root.AppendChild(blocksNode);

            var groupsNode = doc.CreateElement("Groups");
            foreach (var group in groupList)
            {
                var node = doc.CreateElement("Group");
                node.SetAttributeNode(Attr(doc, "Name", group.Name));
                node.SetAttributeNode(Attr(doc, "Text", group.Text));
                node.SetAttributeNode(Attr(doc, "X", group.Location.X.ToString()));
                node.SetAttributeNode(Attr(doc, "Y", group.Location.Y.ToString()));
                node.SetAttributeNode(Attr(doc, "Width", group.Size.Width.ToString()));
                node.SetAttributeNode(Attr(doc, "Height", group.Size.Height.ToString()));

                // Each child becomes a GroupNode carrying only its Name. ReadConfig rebuilds the
                // link by looking that name up, so children need names that match saved blocks or
                // earlier groups. A group whose Children is null makes this loop throw.
                foreach (var child in group.Children)
                {
                    var cNode = doc.CreateElement("GroupNode");
                    cNode.SetAttributeNode(Attr(doc, "Name", child.Name));
                    node.AppendChild(cNode);
                }

                groupsNode.AppendChild(node);
            }

            root.AppendChild(groupsNode);

            doc.AppendChild(root);
            return doc;
        }

        private static XmlAttribute Attr(XmlDocument doc, string name, string? text)
        {
            var attr = doc.CreateAttribute(name);
            attr.InnerText = text;
            return attr;
        }

        /// <summary>
        /// 将颜色转换成画刷
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private static Brush GetColorByString(string? color)
        {
            // Null or empty text maps to Gray before ColorConverter is called. Otherwise the
            // string is parsed as a WPF color, such as a name or a #AARRGGBB value, and a null
            // conversion result also falls back to Gray.
            if (string.IsNullOrEmpty(color)) return Brushes.Gray;
            var obj = ColorConverter.ConvertFromString(color);
            return obj == null ? Brushes.Gray : new SolidColorBrush((Color)obj);
        }
    }
}
