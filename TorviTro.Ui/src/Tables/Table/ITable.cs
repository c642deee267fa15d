/*
 * The callbacks a table module supplies: its panel name for broadcasts, a check on imported data,
 * and row writing during export.
 */
using System.Collections.Generic;
using System.Data;
using NPOI.SS.UserModel;

namespace TorviTro.Ui.Tables.Table
{
    /// <summary>
    /// 表格模块：PanelTable 的视图模型和导出经此回调 BaseTable
    /// </summary>
    public interface ITable
    {
        string GetPanelName();

        bool DoImportChecked(DataSet ds);

        bool DoExport(List<Dictionary<string, object>> dt, IRow iRow, ISheet sheet, long rowIndex);
    }
}
