/*
 * The filter dictionary decides which keys become columns and in what order, and each DataGridBean
 * supplies the heading text and whether the value is a date. Rows go into sheets of 65535 data
 * rows each, and each sheet starts with a heading row. Progress passes through ChangeProgress to
 * the BackgroundWorker, whose handlers here do nothing. The row count from the last run is kept in
 * _rowCount, and both public export methods read it to decide success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.Util;
using TorviTro.Ui.DataGrid.Bean;

namespace TorviTro.Ui.Excel
{
    /// <summary>
    /// Writes dictionary rows to an Excel 97-2003 (.xls) workbook; ExcelExport and
    /// ExcelExportByPath run it through worker_DoWork on the calling thread.
    /// </summary>
    public class ExportExcel
    {
        /// <summary>
        /// Set only by worker_DoWork and read right after it by ExcelExport and ExcelExportByPath.
        /// It is shared by every export made on the same instance.
        /// </summary>
        private int _rowCount;

        private int _columnWidth = 18;

        /// <summary>
        /// ChangeProgress reports through this worker, so it must exist and have
        /// WorkerReportsProgress set before WriteExcel runs.
        /// </summary>
        protected BackgroundWorker Worker = new BackgroundWorker();

        public ExportExcel()
        {
            Worker.DoWork += worker_DoWork;
            Worker.ProgressChanged += worker_ProgressChanged;
            Worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            Worker.WorkerReportsProgress = true;
        }

        /// <summary>
        /// 设置列宽
        /// </summary>
        public void SetColumnWidth(int width)
        {
            _columnWidth = width;
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // An argument that is not ExportParams returns at once and leaves _rowCount as it was.
            if (!(e.Argument is ExportParams args)) return;
            _rowCount = WriteExcel(args.Data, args.Path, args.Filter);
        }

        /// <summary>
        /// Returns the number of data rows written. It returns 0 when there are no rows, when the
        /// filter is empty, or when any exception occurs, including a failure to write the file.
        /// </summary>
        public int WriteExcel(List<Dictionary<string, object>> dataList, string path,
            Dictionary<string, DataGridBean> filter)
        {
            try
            {
                if (dataList == null || dataList.Count < 1)
                {
                    return 0;
                }

                if (filter == null || filter.Count < 1)
                {
                    return 0;
                }

                long totalCount = dataList.Count;
                long successCount = 0;
                //创建对象
                HSSFWorkbook book = new HSSFWorkbook();
                ISheet sheet = null;

                // The centred alignment and the date format sit in this one style, and only cells
                // parsed as dates get it.
                ICellStyle style = book.CreateCellStyle();
                style.Alignment = HorizontalAlignment.Center;
                style.VerticalAlignment = VerticalAlignment.Center;
                IDataFormat format = book.CreateDataFormat();
                style.DataFormat = format.GetFormat("yyyy-MM-dd HH:mm:ss");

                // 65535 data rows plus one heading row fills the 65536 rows an .xls sheet can
                // hold.
                int rowsPerSheet = 65535;
                long step = totalCount / 100;
                if (step == 0)
                {
                    step = 1;
                }

                //数据写入
                for (long i = 0; i < totalCount; i++)
                {
                    // A new sheet starts at i = 0, 65535, 131070 and so on, named sheet0, sheet1
                    // and onward. Its headings come only from filter keys present in that sheet's
                    // first row, in dictionary enumeration order.
                    if (i % rowsPerSheet == 0)
                    {
                        sheet = book.CreateSheet("sheet" + (i / rowsPerSheet));
                        IRow head = sheet.CreateRow(0);
                        int columnHeadIndex = 0;
                        foreach (string param in filter.Keys)
                        {
                            if (!dataList[(int) i].ContainsKey(param))
                            {
                                continue;
                            }

                            sheet.SetColumnWidth(columnHeadIndex, _columnWidth * 256);
                            ICell headCell = head.CreateCell(columnHeadIndex);
                            headCell.SetCellValue(filter[param].Name);
                            columnHeadIndex++;
                        }
                    }

                    successCount++;
                    // The row is offset by one for the heading, so i = 65535 goes to row 1 of
                    // sheet1.
                    IRow row = sheet.CreateRow((int) (i % rowsPerSheet) + 1);
                    int columnIndex = 0;
                    foreach (string param in filter.Keys)
                    {
                        // Only keys with a heading in this sheet take a column; a row that lacks
                        // one of them leaves its cell empty, so later values stay under their
                        // headings.
                        if (!dataList[(int) (i - i % rowsPerSheet)].ContainsKey(param))
                        {
                            continue;
                        }

                        ICell dataCell = row.CreateCell(columnIndex);
                        if (!dataList[(int) i].ContainsKey(param))
                        {
                            columnIndex++;
                            continue;
                        }

                        object paramValue = dataList[(int) i][param];
                        //自定义时间格式
                        if (filter[param].IsDate)
                        {
                            try
                            {
                                dataCell.SetCellValue(DateTime.Parse(paramValue.ToString()!));
                                dataCell.CellStyle = style;
                            }
                            catch (Exception)
                            {
                                dataCell.SetCellValue(paramValue?.ToString());
                            }
                        }
                        else
                        {
                            // Int, float, double and bool keep their cell types; anything else is
                            // written as text, and a null value leaves the cell empty.
                            if (paramValue is int intValue)
                            {
                                dataCell.SetCellValue(intValue);
                            }
                            else if (paramValue is float floatValue)
                            {
                                dataCell.SetCellValue(floatValue);
                            }
                            else if (paramValue is double doubleValue)
                            {
                                dataCell.SetCellValue(doubleValue);
                            }
                            else if (paramValue is bool boolValue)
                            {
                                dataCell.SetCellValue(boolValue);
                            }
                            else
                            {
                                dataCell.SetCellValue(paramValue?.ToString());
                            }
                        }

                        columnIndex++;
                    }

                    // For example, with step 2, the 10th row reports n = 5, and ChangeProgress
                    // turns that into 5 percent.
                    if (successCount % step == 0)
                    {
                        int n = (int) (successCount / step);
                        if (n > 100)
                        {
                            n = 100;
                        }

                        ChangeProgress("正在导出，请稍后", n, 100);
                    }
                }

                // Sent once all rows are built, before the workbook is serialized and saved.
                ChangeProgress("正在写入文件, 请稍后", 100, 100);

                //写入excel,保存
                using (MemoryStream ms = new MemoryStream())
                {
                    book.Write(ms);
                    using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        byte[] data = ms.ToArray();
                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                    }

                    book = null;
                }

                // When no exception occurred, this equals the number of input rows.
                return (int) successCount;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns false if dataTable is null, the dialog is cancelled or the chosen name is empty.
        /// </summary>
        public bool ExcelExport(SaveFileDialog saveFile, List<Dictionary<string, object>> dataTable, string fileName,
            Dictionary<string, DataGridBean> fields)
        {
            // An empty list still opens the dialog, but WriteExcel then returns 0, so the result
            // is false.
            if (dataTable == null) return false;
            bool results = false;
            saveFile.Title = "保存的excel文件";
            saveFile.InitialDirectory = @"c:\";
            saveFile.Filter = @"Excel97-2003 (*.xls)|*.xls|All Files (*.*)|*.*";
            saveFile.FileName = fileName;
            // ShowDialog returns a nullable bool; both false and null count as a cancel.
            if (saveFile.ShowDialog() != true) return false;
            if (saveFile.FileName == "")
            {
                return false;
            }

            var args = new ExportParams()
            {
                Data = dataTable,
                Path = saveFile.FileName,
                Filter = fields,
            };
            // The export runs synchronously on the calling thread, so the UI waits until the file
            // is saved.
            worker_DoWork(Worker, new DoWorkEventArgs(args));
            // Success means at least one row was written. An empty fields map or any write failure
            // therefore gives false.
            if (_rowCount > 0)
            {
                results = true;
            }

            return results;
        }

        /// <summary>
        /// Same as ExcelExport but without a dialog: the caller supplies the path, and any problem
        /// with it surfaces only as a false result.
        /// </summary>
        public bool ExcelExportByPath(List<Dictionary<string, object>> dataTable, string filePath,
            Dictionary<string, DataGridBean> fields)
        {
            if (dataTable == null) return false;
            
            bool results = false;
            var args = new ExportParams()
            {
                Data = dataTable,
                Path = filePath,
                Filter = fields,
            };
            
            worker_DoWork(Worker, new DoWorkEventArgs(args));
            if (_rowCount > 0)
            {
                results = true;
            }

            return results;
        }

        public void ChangeProgress(string title, int successNumber, int count)
        {
            // The percentage is 100 * successNumber / count in integer arithmetic, so count must
            // not be zero. With count 100, as every caller here passes, the percentage equals
            // successNumber.
            Worker?.ReportProgress(100 * successNumber / count, title);
        }
    }
}
