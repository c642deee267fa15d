/*
 * Holds a flow document with default styling (display text formatting, 14pt Georgia, 400-unit
 * columns) and a registry of named blocks, so a renderer can add content in one pass and find it
 * again in the next. Blocks appear in the document in the order they are registered.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TorviTro.Ui.Print.Template
{
    public class PrintTemplate
    {
        //文档
        public FlowDocument Document { set; get; }
        //已经生成的块
        private readonly Dictionary<string, Block> _blocks;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PrintTemplate()
        {
            //初始化变量
            _blocks = new Dictionary<string, Block>();

            //创建文档
            var doc = new FlowDocument
            {
                ColumnWidth = 400
            };
            TextOptions.SetTextFormattingMode(doc, TextFormattingMode.Display);
            doc.FontSize = 14;
            doc.FontFamily = new FontFamily("Georgia");
            Document = doc;
        }

        /// <summary>
        /// 通过key获取块
        /// </summary>
        /// <param name="key">块编号</param>
        public Block GetBlock(string key)
        {
            return _blocks.ContainsKey(key) ? _blocks[key] : null;
        }

        /// <summary>
        /// 通过key创建块
        /// </summary>
        /// <param name="key">块编号</param>
        /// <param name="block">块</param>
        public void CreateBlock(string key, Block block)
        {
            // A duplicate key is ignored: the first block under a key wins, and the new block is
            // neither styled nor added to the document.
            if (_blocks.ContainsKey(key))
            {
                return;
            }
            block.FontFamily = new FontFamily("Arial,SimSun");
            _blocks.Add(key, block);
            Document.Blocks.Add(block);
        }

        /// <summary>
        /// 获取所有块
        /// </summary>
        public Dictionary<string, Block> GetBlocks()
        {
            return _blocks;
        }

        /// <summary>
        /// 创建表格
        /// </summary>
        /// <param name="tableName">块编号</param>
        public TableTemplate CreateTable(string tableName)
        {
            // Unlike CreateBlock, a duplicate name throws from Dictionary.Add; the registry keeps
            // the TableTemplate wrapper while the document receives its inner Table.
            var block = new TableTemplate();
            _blocks.Add(tableName, block);
            Document.Blocks.Add(block.Table);
            return block;
        }
    }
}
