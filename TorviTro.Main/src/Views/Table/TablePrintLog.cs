/*
 * Defines the print log table panel. Init builds the column definitions keyed by field name and
 * passes them, with DaoPrintLog as the data source, to a PanelTable, which GetUserControl returns.
 * The constructor calls Init, so the panel exists as soon as the object is built.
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
    class TablePrintLog : BaseTable
    {
        PanelTable _table;

        public TablePrintLog()
        {
            Init();
        }

        public void Init()
        {
            // Each key repeats the field name given as the first TableParams argument, and the
            // second argument is the column header. The long form is used for the two parameter
            // text columns and the two time columns, where ColumnType selects Text or DateTime.
            Dictionary<string, TableParams> dictionaryList = new Dictionary<string, TableParams>()
            {
                { "id",new TableParams("id","ID",false,true)},
                { "taskName", new TableParams("taskName", "任务名", true, true)},
                { "template", new TableParams("template", "打印模板", false, true)},
                { "templateData", new TableParams("templateData", "模板参数", false, true, true, true, true, 2, ColumnType.Text, null, 0)},
                { "printerMaster", new TableParams("printerMaster", "主打印机", false, true)},
                { "printerPrint", new TableParams("printerPrint", "实际打印机", false, false)},
                { "printerInfo", new TableParams("printerInfo", "打印机参数", false, true)},
                { "printData", new TableParams("printData", "打印参数", false, true, true, true, true, 2, ColumnType.Text, null, 0)},
                { "result", new TableParams("result", "打印结果", true, true)},
                { "num", new TableParams("num", "打印次数", false, true)},
                { "timer", new TableParams("timer", "耗时", false, true)},
                { "printTime", new TableParams("printTime", "打印时间", true, true, true, true, true, 2, ColumnType.DateTime, null, 0)},
                { "createTime", new TableParams("createTime", "创建时间", false, false, true, true, true, 2, ColumnType.DateTime, null, 0)}
            };

            // PanelTable receives this object as its owner together with the log DAO and the
            // columns.
            _table = new PanelTable("打印日志", this, DaoPrintLog.Instance, dictionaryList, true, true);
        }
        public override UserControl GetUserControl()
        {
            return _table;
        }

        public override string GetPanelName()
        {
            // "PrintLog" identifies this panel.
            return "PrintLog";
        }
    }
}
