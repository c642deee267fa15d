/*
 * Builds DataGrid columns in code from TableParams, each bound by key to BindAbleDynamicDictionary
 * rows. Every generated button factory is recorded by name, so callers can fetch it with
 * GetElement and wire handlers. All columns pass through AddColumn, which applies the header, sort
 * path and flags. Buttons take the grid's DataContext instead of the row's, so their commands bind
 * against the view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TorviTro.Ui.DataGrid.Bean;

namespace TorviTro.Ui.DataGrid
{
    /// <summary>
    /// 数据表格：按 TableParams 建列，行是 BindAbleDynamicDictionary（列按 key 绑定）
    /// </summary>
    public class PanelDataGrid : System.Windows.Controls.DataGrid
    {
        //模板中的命名元素（"Btn"/"Img" + key），供绑定命令
        private readonly Dictionary<string, FrameworkElementFactory> _elements =
            new Dictionary<string, FrameworkElementFactory>();

        public PanelDataGrid()
        {
            // Only the Create methods add columns. Disabling CanUserAddRows hides the empty
            // new-item row.
            AutoGenerateColumns = false;
            CanUserAddRows = false;
        }

        public DataGridTextColumn CreateTextByTemplate(string key, TableParams field)
        {
            // Binding(key) resolves through the row's TryGetMember, so a key absent from the row
            // shows as empty.
            var column = new DataGridTextColumn { Binding = new Binding(key) };
            AddColumn(column, key, field.ColumnName, field);
            return column;
        }

        public DataGridHyperlinkColumn CreateLinkByTemplate(string key, string name, TableParams field)
        {
            var column = new DataGridHyperlinkColumn { Binding = new Binding(key), ContentBinding = new Binding(key) };
            AddColumn(column, key, name, field);
            return column;
        }

        public DataGridTemplateColumn CreateButtonByTemplate(string key, string name, TableParams field)
        {
            // The button is named "Btn" + key, the name GetElement expects. Here name is both
            // caption and tooltip, while the header comes from field.ColumnName.
            var button = CreateButton("Btn" + key, name, name);
            var column = new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = button } };
            AddColumn(column, key, field.ColumnName, field);
            return column;
        }

        public DataGridTemplateColumn CreateActionsByTemplate(TableParams field, string key, string title)
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            // field.Actions must not be null. One button is built per action, in dictionary order.
            foreach (var action in field.Actions)
            {
                var image = new FrameworkElementFactory(typeof(Image));
                // The source is the image path string, which the binding converts to an
                // ImageSource for the Image control.
                image.SetBinding(Image.SourceProperty, new Binding { Source = action.Value.Image });
                image.SetValue(FrameworkElement.HeightProperty, 16.0);
                var text = new FrameworkElementFactory(typeof(TextBlock));
                text.SetValue(TextBlock.TextProperty, action.Value.Text);
                var content = new FrameworkElementFactory(typeof(StackPanel));
                content.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
                content.AppendChild(image);
                content.AppendChild(text);
                // Null content keeps the caption off the button, so the image-and-text panel
                // appended next is its only content. The name is "Img" + action key, for example
                // "Imgedit".
                var button = CreateButton("Img" + action.Key, null, action.Value.Text);
                button.AppendChild(content);
                panel.AppendChild(button);
            }

            var column = new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = panel } };
            AddColumn(column, key, title, field);
            return column;
        }

        public FrameworkElementFactory GetElement(string key)
        {
            // Throws KeyNotFoundException for a name that was never built. A later button with the
            // same name replaces the earlier entry.
            return _elements[key];
        }

        public void AddTableHandler(RoutedEvent routedEvent, Delegate handler)
        {
            // Registering on the grid lets routed events bubbling up from cell buttons reach the
            // handler.
            AddHandler(routedEvent, handler);
        }

        public object GetSelectedItem()
        {
            return SelectedItem;
        }

        private FrameworkElementFactory CreateButton(string name, string content, string toolTip)
        {
            var button = new FrameworkElementFactory(typeof(Button), name);
            if (content != null)
            {
                button.SetValue(ContentControl.ContentProperty, content);
            }

            button.SetValue(FrameworkElement.ToolTipProperty, toolTip);
            button.SetValue(FrameworkElement.MarginProperty, new Thickness(2));
            // 命令在表格的 DataContext（视图模型）上查找，而不是行数据上
            button.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor,
                    typeof(System.Windows.Controls.DataGrid), 1)
            });
            _elements[name] = button;
            return button;
        }

        private void AddColumn(DataGridColumn column, string key, string header, TableParams field)
        {
            column.Header = header;
            // Sorting uses the row value behind the key, even for template columns that have no
            // binding.
            column.SortMemberPath = key;
            column.CanUserSort = field.CanSort;
            column.CanUserResize = field.CanResize;
            column.IsReadOnly = !field.CanEdit;
            Columns.Add(column);
        }
    }
}
