/*
 * Builds a two-column grid of labels and editors for a model object by reflection, with one row
 * per filter entry whose property exists and can be read. Each editor is data-bound directly to
 * the model property, so edits are written back by WPF binding. Validation errors and successful
 * source updates bubble up to this control as routed events, and both are reported through
 * PropertiesChangedHandler. Update rebuilds the grid from scratch, so it must be called again
 * whenever the model or the filter changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace TorviTroMap.Panels
{
    /// <summary>
    /// 属性面板：按过滤表列出模型的属性，编辑写回模型；转换失败以 ErrorArgs 报告
    /// </summary>
    public class PanelProperties : UserControl
    {
        private readonly TextBlock _groupName = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(4) };
        private readonly Grid _grid = new Grid { Margin = new Thickness(4) };

        public PanelProperties()
        {
            Width = 240;
            // Column 0 sizes to the widest label, and column 1 takes the rest of the width for
            // editors.
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _grid.ColumnDefinitions.Add(new ColumnDefinition());
            DockPanel.SetDock(_groupName, Dock.Top);
            var panel = new DockPanel();
            panel.Children.Add(_groupName);
            panel.Children.Add(new ScrollViewer { Content = _grid, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = panel;

            // Validation.Error bubbles, so this handler sees errors from every editor in the grid.
            // Only newly added errors are reported; an error being cleared is not.
            Validation.AddErrorHandler(this, (sender, e) =>
            {
                if (e.Action == ValidationErrorEventAction.Added)
                {
                    PropertiesChangedHandler?.Invoke(this, new ErrorArgs(new[] { e.Error }));
                }
            });
            // SourceUpdated fires only because each binding sets NotifyOnSourceUpdated. It means
            // the model accepted the value, so it is reported with an empty error list.
            Binding.AddSourceUpdatedHandler(this, (sender, e) =>
                PropertiesChangedHandler?.Invoke(this, new ErrorArgs(new ValidationError[0])));
        }

        /// <summary>
        /// 每次编辑后发出：写回成功（无错误）或校验失败（带错误）
        /// </summary>
        public event EventHandler<ErrorArgs> PropertiesChangedHandler;

        public void SetGroupName(string name)
        {
            _groupName.Text = name;
        }

        /// <summary>
        /// 显示 model 中 filter 列出的属性；任一为 null 时清空
        /// </summary>
        public void Update(Dictionary<string, FilterBean> filter, object model)
        {
            _grid.Children.Clear();
            _grid.RowDefinitions.Clear();
            // The grid is cleared first, so a null filter or model leaves the panel empty.
            if (filter == null || model == null) return;
            foreach (var bean in filter.Values)
            {
                // An entry whose name is not a public property of the model's type gets no row.
                var info = model.GetType().GetProperty(bean.Name);
                if (info == null || !info.CanRead) continue;
                // A row is editable only when the property has a setter and the entry is not
                // marked read-only. A writable property with IsReadOnly set is shown disabled and
                // bound OneWay.
                var editable = info.CanWrite && !bean.IsReadOnly;
                // ValidatesOnExceptions turns an exception during write-back into a validation
                // error. NotifyOnValidationError then raises it as the Error event handled in the
                // constructor.
                var binding = new Binding(bean.Name)
                {
                    Source = model,
                    Mode = editable ? BindingMode.TwoWay : BindingMode.OneWay,
                    ValidatesOnExceptions = true,
                    NotifyOnValidationError = true,
                    NotifyOnSourceUpdated = true
                };
                Control editor;
                // Enums get a combo box of all their values and bools get a check box. Every other
                // type gets a text box that relies on the binding's default string conversion.
                if (info.PropertyType.IsEnum)
                {
                    editor = new ComboBox { ItemsSource = Enum.GetValues(info.PropertyType) };
                    editor.SetBinding(Selector.SelectedItemProperty, binding);
                }
                else if (info.PropertyType == typeof(bool))
                {
                    editor = new CheckBox();
                    editor.SetBinding(ToggleButton.IsCheckedProperty, binding);
                }
                else
                {
                    editor = new TextBox();
                    editor.SetBinding(TextBox.TextProperty, binding);
                }
                editor.IsEnabled = editable;
                editor.Margin = new Thickness(2);

                var label = new TextBlock { Text = bean.DisplayName, Margin = new Thickness(2), VerticalAlignment = VerticalAlignment.Center };
                // The new row's index is the current row count, so rows stack in the order they
                // are added.
                var row = _grid.RowDefinitions.Count;
                _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(label, row);
                Grid.SetRow(editor, row);
                Grid.SetColumn(editor, 1);
                _grid.Children.Add(label);
                _grid.Children.Add(editor);
            }
        }
    }
}
