/*
 * Builds a paged data-grid panel from a dictionary of field settings: each field can add a grid
 * column and a search-condition control. Each control's name is a prefix plus the field key, so
 * LoadConditions can turn the filled controls back into a map from key to ParamBean. The
 * constructor's order matters: InitTable creates the columns and condition controls and makes the
 * date row visible when it is used, and only after that can the End pickers be formatted and the
 * search button placed. Conditions leave the panel through the public LoadConditions and through a
 * broadcast that answers "GetConditions" under the panel's name. Data loading and commands go to a
 * PanelTableViewModel taken from DataContext, which receives a TableInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using HandyControl.Controls;
using HandyControl.Data;
using TorviTro.Ui.ComboBox;
using TorviTro.Ui.DataGrid.Bean;
using TorviTro.Ui.Tables.Base;
using TorviTro.Ui.Tables.Bean;
using TorviTroCommon.Common.Common;
using TorviTroCommon.Common.Utils;

namespace TorviTro.Ui.Tables.Table
{
    /// <inheritdoc cref="UserControl" />
    /// <summary>
    /// PanelTable.xaml 的交互逻辑
    /// </summary>
    public partial class PanelTable
    {
        /// <summary>
        /// Used as the TableInfo DataName in InitViewModel.
        /// </summary>
        public string Header { get; }
        /// <summary>
        /// Field settings keyed by field key; InitTable builds a column and a condition control
        /// from each entry, and InitViewModel collects the List-type entries into the filter.
        /// </summary>
        public Dictionary<string, TableParams> Fields { get; }
        /// <summary>
        /// Holds every condition control added through CreateUserControl, keyed by control name
        /// such as "TxtBox" plus the field key; LoadConditions, InitDateTimePicker and the Time
        /// layer choice all read it.
        /// </summary>
        private readonly Dictionary<string, UIElement> _conditionList;
        private readonly BaseTable _table;

        /// <summary>
        /// Null when DataContext is not a PanelTableViewModel; GetData then returns null and no
        /// TableInfo is bound.
        /// </summary>
        private PanelTableViewModel _model;
        private TableInfo _info;

        public PanelTable(string header, BaseTable table, BaseDao dao, Dictionary<string, TableParams> fields,
            bool openKeywordSearch, bool loadDefaultCondition)
        {
            // The calls below run in a fixed order: InitDateTimePicker and CreateSearchButton rely
            // on the controls and panel visibility that InitTable leaves behind, and InitBroadcast
            // and InitViewModel read the fields assigned just before.
            InitializeComponent();
            Header = header;
            _table = table;
            Fields = fields;
            _conditionList = new Dictionary<string, UIElement>();
            InitTable();
            InitPageSize();
            InitDateTimePicker();
            InitBroadcast();
            CreateSearchButton(openKeywordSearch);
            InitViewModel(table, dao, loadDefaultCondition);
        }

        public List<Dictionary<string, object>> GetData(bool isAll)
        {
            // Delegates to the view model with isAll passed through, and returns null when no view
            // model was found.
            return _model?.GetData(isAll);
        }

        public void HiddenExcelButton(bool import, bool export)
        {
            // A true argument collapses that button; false leaves its current visibility as it is,
            // so this method never shows a button again.
            if (import)
                BtnImport.Visibility = Visibility.Collapsed;
            if (export)
                BtnExport.Visibility = Visibility.Collapsed;
        }

        private void CreateSearchButton(bool openKeywordSearch)
        {
            // With keyword search on, the layout is kept; otherwise OtherPanel is emptied and the
            // search button moves next to the condition controls.
            if (openKeywordSearch) return;
            var btnSearch = BtnSearch;
            OtherPanel.Children.Clear();
            // DateTimePanel is visible only if GetConditionModule(1) ran during InitTable, that
            // is, when a Time condition went to the second row; the button then joins that row,
            // otherwise the first one.
            if (DateTimePanel.Visibility == Visibility.Visible)
            {
                DateTimePanel.Children.Add(btnSearch);
            }
            else
            {
                TopLeftPanel.Children.Add(btnSearch);
            }
        }

        public string GetPanelName()
        {
            return _table.GetPanelName();
        }

        public void SetImportTruncation(bool flag)
        {
            // Sets the flag on the TableInfo built in InitViewModel and passed to the view model.
            _info.IsImportTruncation = flag;
        }

        private void InitViewModel(BaseTable table, BaseDao dao, bool loadDefaultCondition)
        {
            // The as-cast gives null for any DataContext that is not a PanelTableViewModel, and
            // the later calls on _model are skipped.
            _model = DataContext as PanelTableViewModel;
            _info = new TableInfo
            {
                DataName = Header,
                Dao = dao,
                Table = table,
                Fields = Fields,
                LoadDefaultCondition = loadDefaultCondition
            };
            // Only List columns contribute, each mapping its field key to its option set; for
            // example, fields "status" (List) and "name" (Text) give a filter with the single key
            // "status".
            var filter = new Dictionary<string, Dictionary<string, ComboBoxItemBean>>();
            foreach (var key in Fields.Keys)
            {
                if (!Fields[key].ColumnType.Equals(ColumnType.List)) continue;
                filter.Add(key, Fields[key].Values);
            }

            _info.Filter = filter;
            _model?.BindTableInfo(_info);
        }

        private void InitBroadcast()
        {
            // Any listener already registered under this panel name is uninstalled before this
            // instance registers its own.
            Broadcast.UninstallBroadcast(_table.GetPanelName());
            Broadcast.RegisterBroadcast<string, Dictionary<string, ParamBean>>(_table.GetPanelName(),
                (s, b) =>
                {
                    // Only the "GetConditions" message is answered, by handing the current
                    // condition map to the callback b; other messages are ignored.
                    if (!s.Equals("GetConditions")) return;
                    b.Invoke(LoadConditions());
                }
            );
        }

        private void CreateConditionByFields(string key, TableParams field)
        {
            // Fields with ConditionShow false get no search control, and Button and Actions types
            // never get one here.
            if (!field.ConditionShow) return;
            switch (field.ColumnType)
            {
                case ColumnType.Text:
                case ColumnType.Link:
                    // The width 120 is used both for the box and for its left-side title, see
                    // CreateTextBox.
                    CreateTextBox("TxtBox" + key, 120, 0, field.ColumnName, "");
                    break;
                case ColumnType.Time:
                    var layer = 0;
                    var titlePlacement = TitlePlacementType.Left;
                    // The layer is picked once per Time field from the number of conditions
                    // already created. With four or more already present (Count > 3), both pickers
                    // go to DateTimePanel with their titles on top, so a Begin/End pair never
                    // splits across rows.
                    if (_conditionList.Count > 3)
                    {
                        layer = 1;
                        titlePlacement = TitlePlacementType.Top;
                    }

                    // The names end with Begin and End, which LoadConditions and
                    // InitDateTimePicker use to tell the pair apart; only the Begin picker shows
                    // the column name as its title.
                    CreateDataTimePicker("Time" + key + "Begin", layer, field.ColumnName + " ", "", titlePlacement);
                    CreateDataTimePicker("Time" + key + "End", layer, " ", "", titlePlacement);
                    break;
                case ColumnType.List:
                    // field.SelectedValue is passed as the initial selected index of the combo
                    // box.
                    CreateListbox("Combox" + key, field.Values, field.SelectedValue, 0, field.ColumnName, "");
                    break;
                default:
                    break;
            }
        }

        private void CreateColumnByFields(string key, TableParams field)
        {
            // Columns and conditions are controlled separately, so a field may be searchable
            // without being shown as a column, and the reverse.
            if (!field.ColumnShow) return;
            switch (field.ColumnType)
            {
                case ColumnType.Text:
                case ColumnType.Time:
                case ColumnType.List:
                    var textColumn = PdgTable.CreateTextByTemplate(key, field);
                    // The "id" column is read-only whatever its field settings say.
                    if (key == "id")
                    {
                        textColumn.IsReadOnly = true;
                    }

                    break;
                case ColumnType.Link:
                    var linkColumn = PdgTable.CreateLinkByTemplate(key, field.ColumnName, field);
                    if (key == "id")
                    {
                        linkColumn.IsReadOnly = true;
                    }

                    break;
                case ColumnType.Button:
                    string buttonName;
                    // The keys "delete" and "edit" get fixed header text and a command binding on
                    // the template element named "Btn" plus the key; any other button key uses its
                    // ColumnName as header and gets no command here.
                    switch (key)
                    {
                        case "delete":
                            buttonName = "删除";
                            PdgTable.CreateButtonByTemplate(key, buttonName, field);
                            BindingDeleteHandler("Btn" + key);
                            break;
                        case "edit":
                            buttonName = "编辑";
                            PdgTable.CreateButtonByTemplate(key, buttonName, field);
                            BindingEditHandler("Btn" + key);
                            break;
                        default:
                            buttonName = field.ColumnName;
                            PdgTable.CreateButtonByTemplate(key, buttonName, field);
                            break;
                    }

                    break;
                case ColumnType.Actions:
                    // An Actions column is built only for the key "Actions". Inside it, the action
                    // tags "delete" and "edit" bind the element named "Img" plus the tag, and
                    // other tags are left without a command.
                    if (key == "Actions")
                    {
                        string title = "操作";
                        PdgTable.CreateActionsByTemplate(field, key, title);
                        foreach (var tagKey in field.Actions.Keys)
                        {
                            switch (tagKey)
                            {
                                case "delete":
                                    BindingDeleteHandler("Img" + tagKey);
                                    break;
                                case "edit":
                                    BindingEditHandler("Img" + tagKey);
                                    break;
                            }
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        private void BindingDeleteHandler(string key)
        {
            var factory = PdgTable.GetElement(key);
            // The Command binding has no source, so DeleteCommand is resolved from the element's
            // DataContext.
            factory.SetBinding(ButtonBase.CommandProperty, new Binding("DeleteCommand"));
            // The parameter is the SelectedItem of the nearest enclosing DataGrid (ancestor level
            // 1), so the command receives the grid's selected row.
            Binding binding = new Binding
            {
                Path = new PropertyPath("SelectedItem"),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor,
                    typeof(System.Windows.Controls.DataGrid), 1)
            };
            factory.SetBinding(ButtonBase.CommandParameterProperty, binding);
        }

        private void BindingEditHandler(string key)
        {
            var factory = PdgTable.GetElement(key);
            // Same wiring as BindingDeleteHandler, with EditCommand as the command path.
            factory.SetBinding(ButtonBase.CommandProperty, new Binding("EditCommand"));
            Binding binding = new Binding
            {
                Path = new PropertyPath("SelectedItem"),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor,
                    typeof(System.Windows.Controls.DataGrid), 1)
            };
            factory.SetBinding(ButtonBase.CommandParameterProperty, binding);
        }

        private void InitTable()
        {
            foreach (var key in Fields.Keys)
            {
                CreateColumnByFields(key, Fields[key]);
                CreateConditionByFields(key, Fields[key]);
            }

            // Right-clicking a cell copies its text to the clipboard: the grid's CurrentCell gives
            // the row item and the column, and the column's SortMemberPath is the key looked up in
            // the row dictionary.
            PdgTable.AddTableHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler((sender, args) =>
            {
                if (sender is System.Windows.Controls.DataGrid dataGrid)
                {
                    var dataGridCellInfo = dataGrid.CurrentCell;
                    if (dataGridCellInfo.Item is BindAbleDynamicDictionary item)
                    {
                        string memberPath = dataGridCellInfo.Column.SortMemberPath;
                        string value = item[memberPath]?.ToString();
                        // Null or empty cell values copy nothing and show no message.
                        if (string.IsNullOrEmpty(value))
                        {
                            return;
                        }

                        // Clipboard access can throw when the clipboard is held elsewhere; the
                        // exception is swallowed and no message appears.
                        try
                        {
                            Clipboard.SetDataObject(value);
                            HandyControl.Controls.Growl.Info("复制成功:  " + value, "");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }));
        }

        private void InitPageSize()
        {
            // Page sizes offered in the pager, each with the same display text and value; the
            // index 0 passed to InitComBoBox is the 25 entry.
            var list = new Dictionary<string, ComboBoxItemBean>
            {
                {"25", new ComboBoxItemBean("25", "25")},
                {"50", new ComboBoxItemBean("50", "50")},
                {"75", new ComboBoxItemBean("75", "75")},
                {"100", new ComboBoxItemBean("100", "100")}
            };
            ComBoxPageSize.InitComBoBox(list, 0);
        }

        private string GetDateTime(DateTimePicker time, int date)
        {
            // Returns an empty string when the picker or its selection is missing. Otherwise the
            // selection is shifted by date days and formatted in the invariant pattern MM/dd/yyyy
            // HH:mm:ss; for example, date = 1 gives the same time on the next day.
            if (time?.SelectedDateTime == null) return "";
            var dateTime = time.SelectedDateTime.Value;
            dateTime = dateTime.AddDays(date);
            return dateTime.ToString(CultureInfo.InvariantCulture);
        }

        public Dictionary<string, ParamBean> LoadConditions()
        {
            // Only filled controls give parameters: empty text boxes, combo boxes with no value
            // and pickers with no selection are left out, so a form with nothing filled in returns
            // an empty map.
            var maps = new Dictionary<string, ParamBean>();
            foreach (var element in _conditionList.Values)
            {
                switch (element)
                {
                    case HandyControl.Controls.TextBox textBox:
                        if (!string.IsNullOrEmpty(textBox.Text))
                        {
                            // Replace strips every occurrence of "TxtBox", so "TxtBoxname" becomes
                            // the key "name".
                            maps.Add(textBox.Name.Replace("TxtBox", ""), new ParamBean(textBox.Text));
                        }

                        break;
                    case PanelComboBox panelComboBox:
                        if (!string.IsNullOrEmpty(panelComboBox.GetValue()))
                        {
                            maps.Add(panelComboBox.Name.Replace("Combox", ""),
                                new ParamBean(panelComboBox.GetValue()));
                        }

                        break;
                    case DateTimePicker dateTimePicker:
                        // The picker values are read inside Execute.OnUiThread because the pickers
                        // are UI elements.
                        Execute.OnUiThread(() =>
                        {
                            if (dateTimePicker.Name.EndsWith("Begin"))
                            {
                                var beginVal = dateTimePicker.SelectedDateTime?.ToString("yyyy-MM-dd HH:mm:ss");
                                if (!string.IsNullOrEmpty(beginVal))
                                {
                                    // The "Time" prefix is cut off after the suffix, so
                                    // "TimecreateTimeBegin" gives the field key "createTime". A key
                                    // that itself contains "Begin" or "End" would be cut down as well.
                                    var beginKey = dateTimePicker.Name.Replace("Begin", "").Substring("Time".Length);
                                    // Begin and End of one field share one ParamBean of type Date
                                    // whose value is a DateBean. Whichever picker comes first
                                    // creates it with the other side null, and the second fills in
                                    // its own side; for example, only Begin set gives
                                    // DateBean(begin, null).
                                    if (!maps.ContainsKey(beginKey))
                                    {
                                        maps.Add(beginKey, new ParamBean(null) {type = ParamTypes.Date});
                                    }

                                    // The DateBean is created here when missing, so setting
                                    // beginDate never runs against a null value.
                                    if (maps[beginKey].value == null || !(maps[beginKey].value is DateBean))
                                    {
                                        maps[beginKey].value = new DateBean(beginVal, null);
                                    }
                                    else
                                    {
                                        ((DateBean) maps[beginKey].value).beginDate = beginVal;
                                    }
                                }
                            }
                            else if (dateTimePicker.Name.EndsWith("End"))
                            {
                                // Sent as the End picker shows it, with 23:59:59 as the time.
                                var endVal = dateTimePicker.SelectedDateTime?.ToString(dateTimePicker.DateTimeFormat);
                                if (!string.IsNullOrEmpty(endVal))
                                {
                                    // Same key derivation as for Begin: "TimecreateTimeEnd" gives
                                    // "createTime".
                                    var endKey = dateTimePicker.Name.Replace("End", "").Substring("Time".Length);
                                    if (!maps.ContainsKey(endKey))
                                    {
                                        maps.Add(endKey, new ParamBean(null) {type = ParamTypes.Date});
                                    }

                                    if (maps[endKey].value == null || !(maps[endKey].value is DateBean))
                                    {
                                        maps[endKey].value = new DateBean(null, endVal);
                                    }
                                    else
                                    {
                                        ((DateBean) maps[endKey].value).endDate = endVal;
                                    }
                                }
                            }
                        }, false);
                        break;
                }
            }

            return maps;
        }

        private void InitDateTimePicker()
        {
            // This runs after InitTable, which creates the pickers during construction; only End
            // pickers get a format, and Begin pickers keep their style's default.
            foreach (var element in _conditionList.Values)
            {
                if (!(element is DateTimePicker picker))
                {
                    continue;
                }

                if (picker.Name.EndsWith("End"))
                {
                    // End pickers show their day with 23:59:59 as the time, and LoadConditions
                    // sends the end value in this format.
                    picker.DateTimeFormat = "yyyy-MM-dd 23:59:59";
                    continue;
                }
            }
        }

        public StackPanel GetConditionModule(int layer)
        {
            // Layer 1 selects DateTimePanel and every other value selects TopLeftPanel; returning
            // a panel also makes it visible, which CreateSearchButton checks later.
            switch (layer)
            {
                case 0:
                    TopLeftPanel.Visibility = Visibility.Visible;
                    return TopLeftPanel;
                case 1:
                    DateTimePanel.Visibility = Visibility.Visible;
                    return DateTimePanel;
                default:
                    TopLeftPanel.Visibility = Visibility.Visible;
                    return TopLeftPanel;
            }
        }

        private void CreateTextBox(string name, int length, int layer, string title, string placeholder)
        {
            HandyControl.Controls.TextBox textBox = new HandyControl.Controls.TextBox
            {
                Name = name,
                Margin = new Thickness(5),
                Width = length,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            TitleElement.SetTitle(textBox, title);
            TitleElement.SetTitlePlacement(textBox, TitlePlacementType.Left);
            // The title width equals the box width, so a length of 120 reserves 120 for the title
            // and 120 for the input.
            TitleElement.SetTitleWidth(textBox, new GridLength(length));
            InfoElement.SetPlaceholder(textBox, placeholder);
            CreateUserControl(name, textBox, layer);
        }

        private void CreateDataTimePicker(string name, int layer, string title, string placeholder,
            TitlePlacementType type)
        {
            DateTimePicker picker = new DateTimePicker
            {
                Name = name,
                Margin = new Thickness(5),
                Style = (Style) TryFindResource("DateTimePickerPlus")
            };
            TitleElement.SetTitle(picker, title);
            TitleElement.SetTitlePlacement(picker, type);
            InfoElement.SetShowClearButton(picker, false);
            InfoElement.SetPlaceholder(picker, placeholder);
            CreateUserControl(name, picker, layer);
        }

        private void CreateListbox(string name, Dictionary<string, ComboBoxItemBean> list, int selectIndex, int layer,
            string title, string placeholder)
        {
            PanelComboBox panelComboBox = new PanelComboBox
            {
                Name = name,
                MinWidth = 80
            };

            // selectIndex is passed on as the initial selection; the same option dictionary also
            // goes into the view model's filter.
            panelComboBox.InitComBoBox(list, selectIndex);
            TitleElement.SetTitle(panelComboBox, title);
            TitleElement.SetTitlePlacement(panelComboBox, TitlePlacementType.Left);
            InfoElement.SetPlaceholder(panelComboBox, placeholder);
            CreateUserControl(name, panelComboBox, layer);
        }

        public void CreateConditionField(string name, string text, UIElement element, string title, string placeholder)
        {
            // Adds a control built by the caller to the first row under the given name.
            // LoadConditions reads it only if it is a TextBox, PanelComboBox or DateTimePicker
            // named with the matching prefix, such as "TxtBox" plus the field key.
            TitleElement.SetTitle(element, title);
            TitleElement.SetTitlePlacement(element, TitlePlacementType.Left);
            InfoElement.SetPlaceholder(element, placeholder);
            CreateUserControl(name, element, 0);
        }

        public void CreateUserControl(string name, UIElement element, int layer)
        {
            // A null element is ignored and its name is not registered.
            if (element == null) return;
            var panelModule = GetConditionModule(layer);
            panelModule.Children.Add(element);
            // A repeated name makes Add throw ArgumentException, after the element has already
            // joined the panel.
            _conditionList.Add(name, element);
            // An existing registration under the name is removed first because RegisterName throws
            // for a name already in the scope; the newest element then owns the name.
            if (FindName(name) != null)
            {
                UnregisterName(name);
            }

            RegisterName(name, element);
        }

        public void CreateToolButton(System.Windows.Media.Geometry image, string value, string handler)
        {
            // FindResource throws when a resource is missing, unlike the TryFindResource used for
            // pickers.
            var button = new Button
            {
                ToolTip = value,
                Foreground = (System.Windows.Media.Brush) FindResource("ThemeSolidColor"),
                Style = (Style) FindResource("ButtonDashedInfo")
            };
            // The command is bound by the property name in handler, resolved against the button's
            // DataContext.
            button.SetBinding(ButtonBase.CommandProperty, new Binding(handler));
            IconElement.SetGeometry(button, image);
            IconElement.SetWidth(button, 16);
            IconElement.SetHeight(button, 16);
            SpButtonList.Children.Add(button);
        }

        public void CreateToolButton(System.Windows.Media.Geometry image, string value, RoutedEventHandler handler)
        {
            var button = new Button
            {
                ToolTip = value,
                Foreground = (System.Windows.Media.Brush) FindResource("ThemeSolidColor"),
                Style = (Style) FindResource("ButtonDashedInfo")
            };
            // A null handler still adds the button, just with no click action.
            if (handler != null)
            {
                button.Click += handler;
            }

            IconElement.SetGeometry(button, image);
            IconElement.SetWidth(button, 16);
            IconElement.SetHeight(button, 16);
            SpButtonList.Children.Add(button);
        }

        public System.Data.DataRowView GetDataRowView(object sender)
        {
            System.Data.DataRowView dataRowView;
            // The row is taken from the sender's DataContext; Button and Image are matched first,
            // and any other FrameworkElement is tried the same way.
            switch (sender)
            {
                case Button button:
                    dataRowView = button.DataContext as System.Data.DataRowView;
                    break;
                case System.Windows.Controls.Image image:
                    dataRowView = image.DataContext as System.Data.DataRowView;
                    break;
                default:
                    dataRowView = (sender as FrameworkElement)?.DataContext as System.Data.DataRowView;
                    break;
            }

            // Without a DataRowView context the method falls back to the grid's selected item; the
            // explicit cast gives null when nothing is selected and throws InvalidCastException
            // for an item of another type.
            return dataRowView ?? (System.Data.DataRowView) PdgTable.GetSelectedItem();
        }
    }
}
