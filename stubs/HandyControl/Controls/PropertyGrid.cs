// Stand-in for HandyControl's PropertyGrid (HandyControl.Controls), written from this program's calls.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace HandyControl.Controls
{
    /// <summary>
    /// Edits the browsable properties of SelectedObject, grouped by their Category and named by their DisplayName:
    /// a check box for bool, a list for enums, a text box for the rest (converted on the way back).
    /// </summary>
    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            "SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Build()));

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        private void Build()
        {
            var panel = new StackPanel();
            var target = SelectedObject;
            var properties = target == null ? new PropertyDescriptor[0] : TypeDescriptor.GetProperties(target).Cast<PropertyDescriptor>();
            foreach (var group in properties.Where(p => p.IsBrowsable).GroupBy(p => p.Category))
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                foreach (var property in group)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    var label = new TextBlock { Text = property.DisplayName, Margin = new Thickness(4, 2, 8, 2), VerticalAlignment = VerticalAlignment.Center };
                    var editor = Editor(property, target);
                    Grid.SetRow(label, grid.RowDefinitions.Count - 1);
                    Grid.SetRow(editor, grid.RowDefinitions.Count - 1);
                    Grid.SetColumn(editor, 1);
                    grid.Children.Add(label);
                    grid.Children.Add(editor);
                }
                panel.Children.Add(new Expander { Header = group.Key, Content = grid, IsExpanded = true, Margin = new Thickness(0, 0, 0, 6) });
            }
            Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        private static FrameworkElement Editor(PropertyDescriptor property, object target)
        {
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            FrameworkElement editor;
            DependencyProperty value;
            if (type == typeof(bool))
            {
                editor = new CheckBox();
                value = ToggleButton.IsCheckedProperty;
            }
            else if (type.IsEnum)
            {
                editor = new ComboBox { ItemsSource = Enum.GetValues(type) };
                value = Selector.SelectedItemProperty;
            }
            else
            {
                // Every type except bool and enums gets this plain text box, numbers and dates
                // included, and the grid has no search bar. HandyControl's PropertyGrid has a
                // search bar and picks editors by type, such as number and date editors.
                editor = new System.Windows.Controls.TextBox();
                value = System.Windows.Controls.TextBox.TextProperty;
            }
            editor.Margin = new Thickness(4, 2, 4, 2);
            editor.IsEnabled = !property.IsReadOnly;
            editor.SetBinding(value, new Binding(property.Name)
            {
                Source = target, Mode = property.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, ValidatesOnExceptions = true
            });
            return editor;
        }
    }
}
