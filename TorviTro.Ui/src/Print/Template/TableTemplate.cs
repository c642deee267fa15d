/*
 * Wraps a WPF Table with one row group and builds it cell by cell. Rows are kept in a dictionary
 * by caller-chosen index and created on first use, so repeated calls with the same index append
 * further cells to that row, filling columns left to right in call order. DefineTableColumn calls
 * set column widths independently of the cells.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TorviTro.Ui.Print.Template
{
    /// <summary>
    /// Derives from Block so it can be stored in PrintTemplate's block registry; PrintTemplate adds
    /// its Table, not this instance, to the document.
    /// </summary>
    public class TableTemplate : Block
    {
        //表格
        public Table Table { set; get; }
        //表格行列
        public TableRowGroup Group { set; get; }
        //已生产的行
        private readonly Dictionary<int, TableRow> _rows;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public TableTemplate()
        {
            //初始化行列
            _rows = new Dictionary<int, TableRow>();

            //创建表格
            var table = new Table
            {
                CellSpacing = 0,
                //单元格间不要Margin, 用表格的边框
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Black
            };
            //表格行分组
            TableRowGroup group = new TableRowGroup();
            //添加到表格
            table.RowGroups.Add(group);

            Table = table;
            Group = group;
        }

        /// <summary>
        /// 定义表格列
        /// </summary>
        /// <param name="columnWidth">列宽</param>
        public void DefineTableColumn(double columnWidth)
        {
            Table.Columns.Add(new TableColumn
            {
                Width = new GridLength(columnWidth)
            });
        }

        /// <summary>
        /// 通过key获取行
        /// </summary>
        /// <param name="rowIndex">行编号</param>
        public TableRow GetRow(int rowIndex)
        {
            return _rows.ContainsKey(rowIndex) ? _rows[rowIndex] : null;
        }

        /// <summary>
        /// 获取或创建表格行
        /// </summary>
        /// <param name="rowIndex">行编号</param>
        private TableRow CreateOrGetRow(int rowIndex)
        {
            TableRow row;
            // Rows join the group in creation order, not index order: creating index 2 before
            // index 1 prints row 2 first.
            if (!_rows.ContainsKey(rowIndex))
            {
                row = new TableRow();
                Group.Rows.Add(row);
                _rows.Add(rowIndex, row);
            }
            else
            {
                row = _rows[rowIndex];
            }
            return row;
        }

        /// <summary>
        /// 创建标题单元格并写入数据(粗体)
        /// </summary>
        /// <param name="rowIndex">行编号</param>
        /// <param name="text">要显示的文本</param>
        public TableCell CreateTitleCell(int rowIndex, string text)
        {
            var cell = CreateCell(rowIndex, text);
            // Bold is set on the whole row, so every cell added at this index, before or after, is
            // bold too.
            _rows[rowIndex].FontWeight = FontWeights.Bold;
            return cell;
        }

        /// <summary>
        /// 创建单元格并写入数据
        /// </summary>
        /// <param name="rowIndex">行编号</param>
        /// <param name="text">要显示的文本</param>
        public TableCell CreateCell(int rowIndex, string text)
        {
            //获取或创建行
            var row = CreateOrGetRow(rowIndex);

            //创建单元格
            var cell = new TableCell(new Paragraph(new Run(text)))
            {
                // Each cell draws its own half-width border, which, with the table's outer border
                // and zero cell spacing, forms the grid lines.
                BorderThickness = new Thickness(0.5),
                BorderBrush = Brushes.Black,
                Padding = new Thickness(3),
                FontFamily = new FontFamily("Arial,SimSun")
            };

            //添加到行中
            row.Cells.Add(cell);

            return cell;
        }
    }
}
