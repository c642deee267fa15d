/*
 * Defines the print task table panel. Init describes the task columns and gives them, with
 * DaoPrintTask as the data source, to a PanelTable, which GetUserControl then returns. The
 * constructor runs Init, so the control is ready once the object exists.
 */
using TorviTro.Main.Views.Table.Dao;
using TorviTro.Ui.DataGrid.Bean;
using TorviTro.Ui.Tables.Base;
using TorviTro.Ui.Tables.Table;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TorviTro.Main.Views.Table
{
    public class TablePrintTask : BaseTable
    {
        PanelTable _table;

        public TablePrintTask()
        {
            Init();
        }

        public void Init()
        {
            // Unlike the log table, this table has a single printer column and a maxNum column.
            // Only templateData and createTime use the long TableParams form, with createTime
            // typed as DateTime.
            Dictionary<string, TableParams> dictionaryList = new Dictionary<string, TableParams>()
            {
                { "id",new TableParams("id","ID",false,true)},
                { "taskName", new TableParams("taskName", "任务名", true, true)},
                { "template", new TableParams("template", "打印模板", false, true)},
                { "templateData", new TableParams("templateData", "模板参数", false, true, true, true, true, 2, ColumnType.Text, null, 0)},
                { "printer", new TableParams("printer", "打印机", true, true)},
                { "printData", new TableParams("printData", "打印参数", false, false)},
                { "result", new TableParams("result", "打印结果", true, true)},
                { "num", new TableParams("num", "打印次数", false, true)},
                { "maxNum", new TableParams("maxNum", "最大重试次数", false, true)},
                { "createTime", new TableParams("createTime", "创建时间", true, true, true, true, true, 2, ColumnType.DateTime, null, 0)}
            };

            // The table is titled as print tasks and bound to the task DAO; this object is passed
            // as its owner.
            _table = new PanelTable("打印任务", this, DaoPrintTask.Instance, dictionaryList, true, true);
        }
        public override UserControl GetUserControl()
        {
            return _table;
        }

        public override string GetPanelName()
        {
            // "PrintTask" identifies this panel.
            return "PrintTask";
        }
    }
}
