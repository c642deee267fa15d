/*
 * Turns a list of row dictionaries into a titled table for printing. Create must run first: it
 * adds the centred title block and a table named "Table" with one bold header row, and Render
 * later looks that table up by name and appends data rows. Both passes keep only shown columns
 * that are neither Button nor Actions and walk the field dictionary in the same order, so header
 * and data cells line up by position.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using TorviTro.Ui.DataGrid.Bean;
using TorviTro.Ui.Print.Template;

namespace TorviTro.Ui.Print.Render
{
    //默认RichText文档渲染器
    public class DefaultDocumentRenderer : IDocumentRenderer
    {
        //文件标题
        private readonly string _title;
        //表头
        private readonly Dictionary<string, TableParams> _fields;

        //文本宽度
        private double _width = 700;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="title">文本标题</param>
        /// <param name="fields">数据列表表头</param>
        public DefaultDocumentRenderer(string title, Dictionary<string, TableParams> fields)
        {
            this._title = title;
            this._fields = fields;
        }

        /// <summary>
        /// 设置文本宽度
        /// </summary>
        /// <param name="width">文本宽度</param>
        public void SetWidth(double width)
        {
            // Takes effect only if called before Create, since column widths are computed there
            // and never recomputed.
            _width = width;
        }

        /// <summary>
        /// 创建文档
        /// </summary>
        /// <param name="doc">文档</param>
        public void Create(PrintTemplate doc)
        {
            //创建标题
            Paragraph paragraph = new Paragraph(new Run(_title))
            {
                FontSize = 24,
                TextAlignment = System.Windows.TextAlignment.Center
            };
            doc.CreateBlock("Title", paragraph);

            //获取或创建表格
            TableTemplate table = doc.CreateTable("Table");

            //构建表格头
            if (_fields == null)
            {
                // Without fields the document keeps its title and an empty table, and Render also
                // returns early.
                return;
            }

            // Sums the relative ColumnLength of the printable columns; for example lengths 2 and 3
            // with the default width 700 give 700 / 5 = 140 per unit, so widths of 280 and 420.
            int totalColumnLen = 0;
            foreach (TableParams tableParam in _fields.Values)
            {
                if (tableParam.ColumnShow && tableParam.ColumnType != ColumnType.Button && tableParam.ColumnType != ColumnType.Actions)
                {
                    totalColumnLen += tableParam.ColumnLength;
                }
            }

            //创建列宽
            //创建标题单元格
            double onecolumnwidth = _width / totalColumnLen;
            foreach (TableParams item in _fields.Values)
            {
                if (item.ColumnShow && item.ColumnType != ColumnType.Button && item.ColumnType != ColumnType.Actions)
                {
                    table.DefineTableColumn(onecolumnwidth * item.ColumnLength);
                    table.CreateTitleCell(0, item.ColumnName);
                }
            }
        }

        /// <summary>
        /// 渲染文档
        /// </summary>
        /// <param name="doc">文档</param>
        /// <param name="data">渲染内容</param>
        public void Render(PrintTemplate doc, object data)
        {
            //检查数据是否为空(视情况添加)
            if (data == null)
            {
                return;
            }

            if(_fields == null)
            {
                return;
            }

            //从模板中获取表格给渲染器使用
            TableTemplate table = doc.GetBlock("Table") as TableTemplate;

            // Row 0 holds the headers, so data rows start at 1; data must be a
            // List<Dictionary<string, object>>, and any other type throws InvalidCastException at
            // the cast below.
            int rowIndex = 1;
            //遍历列表填充表格
            foreach (Dictionary<string, object> dic in (List<Dictionary<string, object>>)data)
            {
                foreach (TableParams param in _fields.Values)
                {
                    if (param.ColumnShow && param.ColumnType != ColumnType.Button && param.ColumnType != ColumnType.Actions)
                    {
                        // A missing field or a null value becomes an empty cell, so the later cells
                        // in that row stay under their headers.
                        if (dic.ContainsKey(param.FieldName))
                        {
                            // Because of the null-conditional calls, rows are skipped without
                            // error if no "Table" block exists or it is not a TableTemplate.
                            table?.CreateCell(rowIndex, dic[param.FieldName]?.ToString() ?? string.Empty);
                        }
                        else
                        {
                            table?.CreateCell(rowIndex, string.Empty);
                        }
                    }
                }
                rowIndex++;
            }
        }
    }
}
