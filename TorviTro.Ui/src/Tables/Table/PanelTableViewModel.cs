/*
 * Drives a paged table through the DAO in the bound TableInfo; BindTableInfo must run before any
 * command. Search stores the keyword and panel conditions in private fields, which every later
 * page load, export and statistics call reuses. Each load replaces DataList with the page rows,
 * turning List field values into display text; edits turn the text back into values before
 * submitting. Delete and edit reload the current page, while import may truncate first, then
 * batch-adds and returns to page one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Mvvm;
using TorviTro.Ui.DataGrid.Bean;
using TorviTro.Ui.Tables.Base;
using TorviTro.Ui.Tables.Bean;
using TorviTro.Ui.Tables.Excel;
using TorviTro.Ui.Tables.Http;
using TorviTroCommon.Common.Utils;
using ExcelParams = TorviTro.Ui.Excel.ExcelParams;
using ImportExcel = TorviTro.Ui.Excel.ImportExcel;

namespace TorviTro.Ui.Tables.Table
{
    /// <summary>
    /// PanelTable 的视图模型：经 BaseDao 分页查询、搜索、删除、修改、导出、导入
    /// </summary>
    public class PanelTableViewModel : BindableBase
    {
        private TableInfo _info;

        //最近一次搜索的关键字和条件，翻页时沿用
        private string _keywords = "";
        private Dictionary<string, ParamBean> _conditions = new Dictionary<string, ParamBean>();

        public PanelTableViewModel()
        {
            SearchCommand = new DelegateCommand(Search);
            // Bounds are checked before loading, so Prev on page 1 and Next on the last page do
            // nothing.
            PrevPageCommand = new DelegateCommand(() => { if (CurrentPage > 1) LoadPage(CurrentPage - 1); });
            NextPageCommand = new DelegateCommand(() => { if (CurrentPage < TotalPage) LoadPage(CurrentPage + 1); });
            DeleteCommand = new DelegateCommand<object>(Delete);
            EditCommand = new DelegateCommand<object>(Edit);
            ExportCommand = new DelegateCommand(Export);
            ImportCommand = new DelegateCommand(Import);
        }

        public ObservableCollection<BindAbleDynamicDictionary> DataList { get; } =
            new ObservableCollection<BindAbleDynamicDictionary>();

        public DelegateCommand SearchCommand { get; }
        public DelegateCommand PrevPageCommand { get; }
        public DelegateCommand NextPageCommand { get; }
        public DelegateCommand<object> DeleteCommand { get; }
        public DelegateCommand<object> EditCommand { get; }
        public DelegateCommand ExportCommand { get; }
        public DelegateCommand ImportCommand { get; }

        private string _keyWord;

        public string KeyWord
        {
            get => _keyWord;
            set => SetProperty(ref _keyWord, value);
        }

        /// <summary>
        /// This is the page size combo box Key as text. LoadPage parses it with int.Parse, so it
        /// must be numeric.
        /// </summary>
        private string _pageSize = "25";

        /// <summary>
        /// ComBoxPageSize 选中的 Key；改变后回到第一页
        /// </summary>
        public string PageSize
        {
            get => _pageSize;
            set
            {
                // Reloads only on a real change, after TableInfo is bound, and for a non-null
                // value. Clearing the selection, or setting it before binding, sends no query.
                if (SetProperty(ref _pageSize, value) && _info != null && value != null) LoadPage(1);
            }
        }

        private int _currentPage = 1;

        public int CurrentPage
        {
            get => _currentPage;
            set => SetProperty(ref _currentPage, value);
        }

        private int _totalPage;

        public int TotalPage
        {
            get => _totalPage;
            set => SetProperty(ref _totalPage, value);
        }

        private int _currentCount;

        public int CurrentCount
        {
            get => _currentCount;
            set => SetProperty(ref _currentCount, value);
        }

        private string _statistics;

        public string Statistics
        {
            get => _statistics;
            set => SetProperty(ref _statistics, value);
        }

        private string _message;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public void BindTableInfo(TableInfo info)
        {
            _info = info;
            if (info.LoadDefaultCondition)
            {
                Search();
            }
        }

        /// <summary>
        /// isAll 为 true 时向服务器取符合当前搜索的全部数据，否则为当前页
        /// </summary>
        public List<Dictionary<string, object>> GetData(bool isAll)
        {
            if (isAll)
            {
                // Queries the list route with the last searched keyword and conditions, not the
                // current text in the keyword box.
                return _info.Dao.GetAllData(Url("list"), SearchParams(), null);
            }

            // Returns the current page's row dictionaries by reference. They hold the translated
            // display text for List fields.
            return DataList.Select(row => row.Data).ToList();
        }

        private string Url(string method)
        {
            return HttpUrl.GetUrl(_info.Dao.GetRouteUrl(), method);
        }

        private Dictionary<string, object> SearchParams()
        {
            return new Dictionary<string, object> {{"keywords", _keywords}, {"conditions", _conditions}};
        }

        //关键字取自输入框，条件经面板的 "GetConditions" 广播取得
        private void Search()
        {
            _keywords = KeyWord ?? "";
            // Asks the panel named by GetPanelName for its conditions, and the callback stores
            // them. If the callback does not run, the previous conditions stay in place.
            Broadcast.PushBroadcast<string, Dictionary<string, ParamBean>>(_info.Table.GetPanelName(),
                "GetConditions", maps => _conditions = maps);
            LoadPage(1);
        }

        private void LoadPage(int current)
        {
            var param = SearchParams();
            param.Add("current", current);
            param.Add("size", int.Parse(PageSize));
            PageBean page = _info.Dao.GetDataByPage(Url("page"), param, null);
            // On failure, the existing rows and page counters are left as they were; only Message
            // changes.
            if (page == null)
            {
                Message = "查询失败";
                return;
            }

            DataList.Clear();
            // Null records count as an empty page. Each row is translated to display text before
            // it is wrapped.
            foreach (var row in page.records ?? new List<Dictionary<string, object>>())
            {
                ApplyFilter(row, true);
                DataList.Add(new BindAbleDynamicDictionary(row));
            }

            CurrentPage = page.current;
            TotalPage = page.page;
            CurrentCount = page.total;
            // Statistics use the same remembered conditions and keywords as the page query.
            Statistics = _info.Dao.GetStatisticsData(_conditions, _keywords);
        }

        //List 字段：显示时 值 -> 文本，提交时 文本 -> 值
        private void ApplyFilter(Dictionary<string, object> row, bool toText)
        {
            // For example, if Filter["state"] holds Key "1" and Text "Open", a row with state 1
            // shows "Open" on load, and an edit sends "Open" back as the string "1". Values are
            // compared as strings, so 1 and "1" match. Unmatched values, rows without the key and
            // null filter entries are left untouched.
            foreach (var key in _info.Filter.Keys)
            {
                if (!row.ContainsKey(key) || _info.Filter[key] == null) continue;
                var item = _info.Filter[key].Values.FirstOrDefault(v =>
                    (toText ? v.Key : v.Text) == row[key]?.ToString());
                if (item != null) row[key] = toText ? item.Text : item.Key;
            }
        }

        private void Delete(object item)
        {
            if (!(item is BindAbleDynamicDictionary row)) return;
            // Sends only the id column, and reloads the current page whether or not the delete
            // succeeded.
            var param = new Dictionary<string, object> {{BaseModel.ColumnId, row[BaseModel.ColumnId]}};
            Message = _info.Dao.DeleteDataInfoById(Url("delete"), param, null) > 0 ? "删除成功" : "删除失败";
            LoadPage(CurrentPage);
        }

        //表格内编辑后提交整行
        private void Edit(object item)
        {
            if (!(item is BindAbleDynamicDictionary row)) return;
            // Works on a copy of the row, so turning List text back into values for the request
            // leaves the displayed row showing its text.
            var param = new Dictionary<string, object>(row.Data);
            ApplyFilter(param, false);
            Message = _info.Dao.UpdateDataById(Url("update"), param, null) > 0 ? "修改成功" : "修改失败";
            LoadPage(CurrentPage);
        }

        private void Export()
        {
            var data = GetData(true);
            // Exports every row matching the last search, not just the current page, to a file
            // named DataName plus ".xls".
            bool success = new ExportExcel().ExcelExport(new SaveFileDialog(), data, _info.DataName + ".xls",
                _info.Table, _info.Fields);
            Message = success ? "导出成功: " + data.Count + "条" : "导出失败";
        }

        private void Import()
        {
            var fields = new Dictionary<string, ExcelParams>();
            foreach (var key in _info.Fields.Keys)
            {
                fields.Add(key, new ExcelParams(key, _info.Fields[key].ColumnName));
            }

            DataSet ds = ImportExcel.Instance.ReadDataByFile(new OpenFileDialog(), fields);
            if (ds == null) return;
            if (!_info.Table.DoImportChecked(ds))
            {
                Message = "导入数据未通过检查";
                return;
            }

            //表头可以是列标题（导出的文件）或字段名，其它列忽略
            var rows = new List<Dictionary<string, object>>();
            // Rows from every table in the DataSet are merged into one list.
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataRow dataRow in table.Rows)
                {
                    var row = new Dictionary<string, object>();
                    foreach (DataColumn column in table.Columns)
                    {
                        var field = fields.Values.FirstOrDefault(f =>
                            f.ColumnName == column.ColumnName || f.FieldName == column.ColumnName);
                        if (field == null) continue;
                        object value = dataRow[column];
                        // Dates become "yyyy-MM-dd HH:mm:ss" text, empty cells become null, and
                        // other values pass through as read. Unlike Edit, List text is not
                        // translated back into values here.
                        row[field.FieldName] = value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss")
                            : value == DBNull.Value ? null : value;
                    }

                    rows.Add(row);
                }
            }

            // When enabled, truncation runs only after every row has been read; if it fails,
            // nothing is added.
            if (_info.IsImportTruncation &&
                !_info.Dao.TruncationData(Url("truncate"), new Dictionary<string, object>(), null))
            {
                Message = "清空数据失败";
                return;
            }

            bool success = _info.Dao.BatchAddData(Url("batchAdd"), new Dictionary<string, object> {{"list", rows}}, null);
            Message = success ? "导入成功: " + rows.Count + "条" : "导入失败";
            // Returns to page one even after a failed import, so the grid shows what the server
            // now holds.
            LoadPage(1);
        }
    }
}
