/*
 * Describes one table field for every consumer at once. PanelDataGrid reads the header, the sort,
 * resize and edit flags, and Actions; the other settings serve search conditions and printing.
 * Every setting except Actions comes through the constructor; Actions must be assigned separately
 * before an Actions column is built.
 */
using System.Collections.Generic;
using TorviTro.Ui.ComboBox;
using TorviTro.Ui.Tables.Bean;

namespace TorviTro.Ui.DataGrid.Bean
{
    /// <summary>
    /// 表格字段：列、搜索条件、导出与打印共用
    /// </summary>
    public class TableParams
    {
        /// <summary>
        /// The defaults give a visible, sortable, resizable, editable Text column with print width
        /// 2. It is not a search condition, has no list values, and selects option 0.
        /// </summary>
        public TableParams(string fieldName, string columnName, bool conditionShow = false, bool columnShow = true,
            bool canSort = true, bool canResize = true, bool canEdit = true, int columnLength = 2,
            ColumnType columnType = ColumnType.Text, Dictionary<string, ComboBoxItemBean> values = null,
            int selectedValue = 0)
        {
            FieldName = fieldName;
            ColumnName = columnName;
            ConditionShow = conditionShow;
            ColumnShow = columnShow;
            CanSort = canSort;
            CanResize = canResize;
            CanEdit = canEdit;
            ColumnLength = columnLength;
            ColumnType = columnType;
            Values = values;
            SelectedValue = selectedValue;
        }

        //字段名
        public string FieldName { get; set; }

        //列标题
        public string ColumnName { get; set; }

        //作为搜索条件显示
        public bool ConditionShow { get; set; }

        //作为表格列显示
        public bool ColumnShow { get; set; }

        public bool CanSort { get; set; }

        public bool CanResize { get; set; }

        //表格内可编辑
        public bool CanEdit { get; set; }

        //列宽占比（打印）
        public int ColumnLength { get; set; }

        public ColumnType ColumnType { get; set; }

        //List 类型的选项
        public Dictionary<string, ComboBoxItemBean> Values { get; set; }

        //List 条件默认选中项
        public int SelectedValue { get; set; }

        //Actions 列的按钮，键为动作名（edit/delete）
        public Dictionary<string, ActionBean> Actions { get; set; }
    }
}
