/*
 * Abstract base for table pages that implements ITable: subclasses supply the panel title and
 * control, while the import and export hooks return true and the refresh hook does nothing by
 * default. It also offers a helper to reach a control inside a rendered grid cell, and ready-made
 * edit and delete action sets.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using NPOI.SS.UserModel;
using TorviTro.Ui.DataGrid.Bean;
using TorviTro.Ui.Tables.Bean;
using TorviTro.Ui.Tables.Http;
using TorviTro.Ui.Tables.Table;
using ITable = TorviTro.Ui.Tables.Table.ITable;

namespace TorviTro.Ui.Tables.Base
{
    /**
     * 基本Table 模块
     */
    public abstract class BaseTable : ITable
    {
        /**
         * 页面标题
         */
        public abstract string GetPanelName();

        /**
         * 获取当前的PAGE
         */
        public abstract UserControl GetUserControl();

        public virtual bool DoImportChecked(DataSet ds)
        {
            return true;
        }

        public virtual bool DoOverrideImport()
        {
            return true;
        }

        public virtual bool DoExport(List<Dictionary<string, object>> dt, IRow iRow, ISheet sheet, long rowIndex)
        {
            //对每一行的数据做一些处理
            return true;
        }

        public UIElement GetElementByColumn(System.Windows.Controls.DataGrid grid, string name, int rowIndex, int columnIndex)
        {
            var row = grid.Items[rowIndex] as DataRowView;
            var column = grid.Columns[columnIndex];
            // GetCellContent returns null when the row container is not generated, for example a
            // row scrolled out of a virtualized grid, and the method then returns null.
            FrameworkElement element = column.GetCellContent(row);
            if (element != null)
            {
                if (column is DataGridTextColumn)
                {
                    return element;
                }

                if (column is DataGridTemplateColumn col)
                {
                    // For template columns the named element is searched inside the generated
                    // content; a match that is not a Button also yields null.
                    return col.CellTemplate.FindName(name, element) as Button;
                }
            }

            return null;
        }

        public Dictionary<string, ActionBean> GetUpdateAndDeleteButton()
        {
            // Each call builds a new dictionary, so a caller can change it without affecting
            // others; the keys edit and delete pair an image file with a label.
            Dictionary<string, ActionBean> btns = new Dictionary<string, ActionBean>();
            btns.Add("edit", new ActionBean("edit.gif", "修改"));
            btns.Add("delete", new ActionBean("delete.png", "删除"));
            return btns;
        }

        public Dictionary<string, ActionBean> GetDeleteButton()
        {
            Dictionary<string, ActionBean> btns = new Dictionary<string, ActionBean>();
            btns.Add("delete", new ActionBean("delete.png", "删除"));
            return btns;
        }

        public Dictionary<string, ActionBean> GetUpdateButton()
        {
            Dictionary<string, ActionBean> btns = new Dictionary<string, ActionBean>();
            btns.Add("edit", new ActionBean("edit.gif", "修改"));
            return btns;
        }

        public virtual void DoRefresh()
        {
        }
    }
}
