/*
 * Defines the printer configuration table. The constructor builds a yes/no option map, then Init
 * describes each column with a TableParams keyed by field name and creates a titled PanelTable fed
 * by DaoPrintConfig. GetUserControl hands that panel to PanelPrintConfig, and GetPanelName
 * identifies the table as "PrintConfig".
 */
using System.Collections.Generic;
using System.Windows.Controls;
using TorviTro.Main.Views.Table.Dao;
using TorviTro.Ui.ComboBox;
using TorviTro.Ui.DataGrid.Bean;
using TorviTro.Ui.Tables.Base;
using TorviTro.Ui.Tables.Table;

namespace TorviTro.Main.Views.Table
{
    internal class TablePrintConfig : BaseTable
    {

        private PanelTable _table;
        /// <summary>
        /// Maps stored values to combo box items: "" is the "all" entry, "0" disabled and "1"
        /// enabled.
        /// </summary>
        private Dictionary<string, ComboBoxItemBean> yesOrNo;

        public TablePrintConfig()
        {
            InitYesOrNo();
            Init();
        }

        private void InitYesOrNo()
        {
            yesOrNo = new Dictionary<string, ComboBoxItemBean>
            {
                {"", new ComboBoxItemBean("", "全部")},
                {"0", new ComboBoxItemBean("0", "禁用")},
                {"1", new ComboBoxItemBean("1", "启用")}
            };
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        public void Init()
        {
            // Each key matches the TableParams field name; the collection initializer throws if a
            // key repeats, and createTime is the only column typed as DateTime.
            Dictionary<string, TableParams> dictionary = new Dictionary<string, TableParams>
            {
                // 序号/名称/类型/备机(测试打印)/链接器/链接参数/打印模板/规则（代码编写）/状态/是否启用
                // name,type,connector,connectParam,template,status,slave,enable,rule,createTime
                {"id", new TableParams("id", "ID", false, true)},
                {"name", new TableParams("name", "打印机名称", true)},
                {"type", new TableParams("type", "打印机类型")},
                {"connector", new TableParams("connector", "链接器")},
                {"connectParam", new TableParams("connectParam", "链接参数")},
                {"template", new TableParams("template", "模板", false, false)},
                {"status", new TableParams("status", "状态", true)},
                {"slave", new TableParams("slave", "备机")},
                {"enable", new TableParams("enable", "是否启用", true)},
                {"rule", new TableParams("rule", "规则")},
                {"createTime", new TableParams("createTime", "创建时间", true, true, true, true, true, 2, ColumnType.DateTime)}
            };
            // The table receives this object as its owner; calling Init again builds a new
            // PanelTable and replaces _table.
            _table = new PanelTable("打印机配置", this, DaoPrintConfig.Instance, dictionary, true, true);
        }

        public override UserControl GetUserControl()
        {
            // Returns the PanelTable built during construction, the same instance on every call.
            return _table;
        }

        public override string GetPanelName()
        {
            // Fixed key that names this table.
            return "PrintConfig";
        }
    }
}
