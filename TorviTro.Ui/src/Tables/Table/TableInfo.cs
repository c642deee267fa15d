/*
 * Holds the settings for one table and has no logic of its own: the data access object, the table,
 * per-field parameters, option lists for list fields, and flags for first-page loading and for
 * import.
 */
using System.Collections.Generic;
using TorviTro.Ui.ComboBox;
using TorviTro.Ui.DataGrid.Bean;
using TorviTro.Ui.Tables.Base;

namespace TorviTro.Ui.Tables.Table
{
    /// <summary>
    /// PanelTable 交给视图模型的表格信息
    /// </summary>
    public class TableInfo
    {
        //标题，导出文件名
        public string DataName { get; set; }

        public BaseDao Dao { get; set; }

        public ITable Table { get; set; }

        public Dictionary<string, TableParams> Fields { get; set; }

        //绑定后立即按当前条件加载第一页
        public bool LoadDefaultCondition { get; set; }

        //List 字段的选项：值 -> 文本
        public Dictionary<string, Dictionary<string, ComboBoxItemBean>> Filter { get; set; }

        //导入前先清空
        public bool IsImportTruncation { get; set; }
    }
}
