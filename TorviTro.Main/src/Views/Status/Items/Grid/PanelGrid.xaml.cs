/*
 * Builds a two-part table: a header grid whose columns are declared by CreateTitle, and a content
 * grid filled cell by cell with labels, buttons, icons and progress bars. CreateTitle adds the
 * same column width to both grids, which keeps headers aligned with data, so columns should be
 * titled before content is added. Each Create method runs its work through Execute.OnUiThread,
 * grows the content grid by one row when a higher row index arrives, and records the element under
 * its row and column strings so callers can later find it with GetElement and change it in place.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TorviTroCommon.Common.Common;
using Path = System.Windows.Shapes.Path;

namespace TorviTro.Main.Views.Status.Items.Grid
{
    /// <summary>
    /// PanelGrid.xaml 的交互逻辑
    /// </summary>
    public partial class PanelGrid
    {
        /// <summary>
        /// Header and cell text share one dark grey; the border brush goes on titles whose border
        /// thickness is zero.
        /// </summary>
        private readonly Brush _titleColor;
        private readonly Brush _textColor;
        private readonly Brush _borderColor;

        /// <summary>
        /// Row index text, then column index text, to the element last placed in that cell; row 2
        /// column 3 is found under "2" then "3".
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, UIElement>> _elements;

        public PanelGrid()
        {
            InitializeComponent();
            _elements = new Dictionary<string, Dictionary<string, UIElement>>();

            _titleColor = GetColorByString("#333333");
            _textColor = GetColorByString("#333333");
            _borderColor = GetColorByString("#CCCCCC");
        }

        /// <summary>
        /// Counts rows that have received at least one element, not the grid's row definitions.
        /// </summary>
        public int GetRowCount()
        {
            return _elements.Count;
        }

        /// <summary>
        /// Keeps the title row and the column definitions; the index returns to -1, meaning the
        /// title row exists with no content rows, so row 0 is added again on the next Create call.
        /// </summary>
        public void Clear()
        {
            Execute.OnUiThread(() =>
            {
                _elements.Clear();
                _rowIndex = -1;
                GridContent.Children.Clear();
                GridContent.RowDefinitions.Clear();
            });
        }

        /// <summary>
        /// A row with no elements gives null instead of throwing; GetElement does the same for a
        /// missing column.
        /// </summary>
        public Dictionary<string, UIElement> GetElements(string row)
        {
            return _elements.ContainsKey(row) ? _elements[row] : null;
        }

        public UIElement GetElement(string row, string column)
        {
            if (!_elements.ContainsKey(row)) return null;
            var dic = _elements[row];
            return dic.ContainsKey(column) ? dic[column] : null;
        }

        /// <summary>
        /// Creates the inner dictionary on first use of a row and overwrites an existing cell
        /// entry, so a second element placed at row 1 column 2 is the one GetElement returns.
        /// </summary>
        private void AddElementToDic(int row, int column, UIElement element)
        {
            var rowString = row.ToString();
            Dictionary<string, UIElement> dic;
            if (!_elements.ContainsKey(rowString))
            {
                dic = new Dictionary<string, UIElement>();
                _elements.Add(rowString, dic);
            }
            else
            {
                dic = _elements[rowString];
            }

            var col = column.ToString();
            if (!dic.ContainsKey(col))
            {
                dic.Add(col, element);
            }
            else
            {
                dic[col] = element;
            }
        }

        /// <summary>
        /// Last content row that has a row definition: -2 before any title, -1 once the title row
        /// exists or after Clear, then 0, 1, 2 as rows are added.
        /// </summary>
        private int _rowIndex = -2;

        public void CreateTitle(string content, int column, int width,
            GridUnitType type = GridUnitType.Star)
        {
            Execute.OnUiThread(() =>
            {
                GridTitle.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(width, type)});
                GridContent.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(width, type)});
                // Only the first title call moves the index from -2 to -1; later titles join the
                // same header row.
                if (_rowIndex == -2)
                {
                    GridTitle.RowDefinitions.Add(new RowDefinition());
                    _rowIndex = -1;
                }

                Label title = new Label
                {
                    FontSize = 12,
                    Foreground = _titleColor,
                    Content = content,
                    BorderThickness = new Thickness(0),
                    BorderBrush = _borderColor
                };
                System.Windows.Controls.Grid.SetColumn(title, column);
                System.Windows.Controls.Grid.SetRow(title, 0);
                GridTitle.Children.Add(title);
            });
        }

        public void CreateLabel(int row, int column, string content, Brush brush = null)
        {
            Execute.OnUiThread(() =>
            {
                // Adds at most one row definition per call, so rows must be filled in order 0, 1,
                // 2 without gaps. After row 0 the index is 0; a second cell in row 0 adds nothing,
                // and a label at row 1 adds one definition and moves the index to 1.
                if (row > _rowIndex)
                {
                    GridContent.RowDefinitions.Add(new RowDefinition());
                    _rowIndex++;
                }

                Label label = new Label
                {
                    FontSize = 10,
                    FontWeight = FontWeights.Normal,
                    Margin = new Thickness(0, 5, 0, 0),
                    Foreground = brush ?? _textColor,
                    Content = content,
                    BorderThickness = new Thickness(0),
                    ToolTip = content,
                };
                // 悬停时将提示同步为当前内容
                label.ToolTipOpening += (sender, args) =>
                {
                    // Callers may change Content later through GetElement, so the tooltip set at
                    // creation can go stale; this copies the current content just before the
                    // tooltip shows.
                    if (!(sender is Label ele)) return;
                    if (ele.ToolTip.Equals(ele.Content))
                    {
                        return;
                    }

                    ele.ToolTip = ele.Content;
                };
                System.Windows.Controls.Grid.SetColumn(label, column);
                System.Windows.Controls.Grid.SetRow(label, row);
                GridContent.Children.Add(label);
                AddElementToDic(row, column, label);
            });
        }

        public void CreateButton(int row, int column, string text, Brush color, RoutedEventHandler handler)
        {
            Execute.OnUiThread(() =>
            {
                if (row > _rowIndex)
                {
                    GridContent.RowDefinitions.Add(new RowDefinition());
                    _rowIndex++;
                }

                // Tag holds the row index so one click handler shared by several buttons can tell
                // which row was clicked; a null handler leaves the button with no click action.
                Button button = new Button
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    Content = text,
                    Width = 100,
                    Foreground = Brushes.White,
                    Background = color,
                    Cursor = Cursors.Hand,
                    Tag = row
                };
                if (handler != null)
                {
                    button.Click += handler;
                }

                System.Windows.Controls.Grid.SetColumn(button, column);
                System.Windows.Controls.Grid.SetRow(button, row);
                GridContent.Children.Add(button);
                AddElementToDic(row, column, button);
            });
        }

        public void CreateIcon(int row, int column, string path, Brush color)
        {
            Execute.OnUiThread(() =>
            {
                if (row > _rowIndex)
                {
                    GridContent.RowDefinitions.Add(new RowDefinition());
                    _rowIndex++;
                }

                // Geometry.Parse reads WPF path markup and throws on text it cannot parse;
                // Stretch.Fill scales the shape into the 20 by 20 box whatever its own
                // coordinates.
                Path icon = new Path
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    Width = 20,
                    Height = 20,
                    Data = Geometry.Parse(path),
                    Fill = color,
                    Stretch = Stretch.Fill
                };
                System.Windows.Controls.Grid.SetColumn(icon, column);
                System.Windows.Controls.Grid.SetRow(icon, row);
                GridContent.Children.Add(icon);
                AddElementToDic(row, column, icon);
            });
        }

        public void CreateProgress(int row, int column, double ratio)
        {
            Execute.OnUiThread(() =>
            {
                if (row > _rowIndex)
                {
                    GridContent.RowDefinitions.Add(new RowDefinition());
                    _rowIndex++;
                }

                // The bar runs 0 to 100, so ratio is a percentage; NaN shows as an empty bar,
                // while the tooltip and colour still use the raw value.
                ProgressBar bar = new ProgressBar
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    Height = 20,
                    Minimum = 0,
                    Maximum = 100,
                    Value = double.IsNaN(ratio) ? 0 : ratio,
                    ToolTip = ratio + "%",
                    Foreground = GetProgressColor(ratio),
                };
                System.Windows.Controls.Grid.SetColumn(bar, column);
                System.Windows.Controls.Grid.SetRow(bar, row);
                GridContent.Children.Add(bar);
                AddElementToDic(row, column, bar);
            });
        }

        /// <summary>
        /// Below 80 is green, 80 to under 90 orange, 90 and above red: 79.9 is green, 85 orange, 90
        /// red. NaN fails both comparisons and so is red.
        /// </summary>
        public Brush GetProgressColor(double data)
        {
            try
            {
                if (data < 80)
                {
                    return Brushes.Green;
                }

                if (data < 90)
                {
                    return Brushes.Orange;
                }

                return Brushes.Red;
            }
            catch (Exception)
            {
                return Brushes.Red;
            }
        }

        /// <summary>
        /// Parses colour text such as "#CCCCCC"; text the converter rejects gives black instead of
        /// an exception.
        /// </summary>
        private Brush GetColorByString(String str)
        {
            Brush brush = Brushes.Black;
            try
            {
                var color = System.Windows.Media.ColorConverter.ConvertFromString(str);
                if (color != null)
                {
                    brush = new SolidColorBrush((System.Windows.Media.Color) color);
                }
            }
            catch (Exception)
            {
                brush = Brushes.Black;
            }

            return brush;
        }
    }
}
