/*
 * Exports lists of key-value records to a legacy .xls workbook through NPOI, and a DataSet's first
 * table to a tab-separated text file. ExcelExport gets a path from a save dialog, packs the inputs
 * into ImportParams and calls worker_DoWork directly, which runs WriteExcel and stores its count
 * in rowCount; ExcelExportByPath calls WriteExcel straight away. For each record WriteExcel lets
 * the ITable handle the row first, and fills the filter's columns itself only when DoExport
 * returns true. Progress goes through ChangeProgress to the BackgroundWorker, whose progress and
 * completion handlers do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.Util;
using TorviTro.Ui.DataGrid.Bean;
using TorviTro.Ui.Tables.Base;
using TorviTro.Ui.Tables.Bean;
using TorviTro.Ui.Tables.Table;
using ITable = TorviTro.Ui.Tables.Table.ITable;

namespace TorviTro.Ui.Tables.Excel
{
    public class ExportExcel
    {
        /// <summary>
        /// Used here only as a progress channel: ReportProgress is called on it, but RunWorkerAsync
        /// is not called anywhere in this class.
        /// </summary>
        protected BackgroundWorker worker = new BackgroundWorker();

        public ExportExcel()
        {
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(
                worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                worker_RunWorkerCompleted);
            // ReportProgress throws InvalidOperationException unless this is true, so every
            // ChangeProgress call and SimpleWriteExcel's per-row report depend on it.
            worker.WorkerReportsProgress = true;
        }

        /// <summary>
        /// Written by worker_DoWork and read by ExcelExport right after the direct call; it keeps
        /// the last export's count between calls.
        /// </summary>
        private int rowCount;

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ImportParams p = e.Argument as ImportParams;
            rowCount = WriteExcel(p.Datas, p.FilePath, p.Table, p.Fields);
        }

        /// <summary>
        /// Returns the number of records walked, or 0 when datas or filter is null or empty and
        /// when anything inside throws, so callers cannot tell a failure from empty input. Every
        /// record counts, whether or not DoExport returned true for it.
        /// </summary>
        public int WriteExcel(List<Dictionary<string, object>> datas, string path, ITable table, Dictionary<string, TableParams> filter)
        {
            int success = 0;
            try
            {
                if (datas == null || datas.Count < 1)
                {
                    return 0;
                }

                if (filter == null || filter.Count < 1)
                {
                    return 0;
                }

                long totalCount = datas.Count;

                long successNumber = 0;

                HSSFWorkbook workbook = new HSSFWorkbook();
                ISheet sheet = null;
                // Created once and assigned to every parsed Time cell: left-aligned, vertically
                // centred, with a date-time number format.
                ICellStyle dateStyle = workbook.CreateCellStyle();
                dateStyle.Alignment = HorizontalAlignment.Left;
                dateStyle.VerticalAlignment = VerticalAlignment.Center;
                IDataFormat format = workbook.CreateDataFormat();
                dateStyle.DataFormat = format.GetFormat("yyyy-MM-dd HH:mm:ss");

                // 65535 data rows per sheet plus the header at row 0 fill the 65536 rows an .xls
                // sheet can hold; record 65535 starts sheet1, and so on.
                int sheet_row_limit = 0xFFFF;

                // Progress is reported every progress-th record. With 250 records progress is 2
                // and c runs up to 125, capped at 100; with 50 records progress is 1 and c stops
                // at 50 until the final 100 report.
                long progress = totalCount / 100;
                if (progress == 0)
                {
                    progress = 1;
                }

                for (long i = 0; i < totalCount; i++)
                {
                    // True at i = 0, 65535, 131070 and so on, opening sheet0, sheet1, sheet2 with
                    // their own header row.
                    if ((i % sheet_row_limit) == 0)
                    {
                        sheet = workbook.CreateSheet("sheet" + (i / sheet_row_limit));
                        IRow title_row = sheet.CreateRow(0);
                        int index = 0;
                        foreach (var key in filter.Keys)
                        {
                            // The header only includes keys present in the first record of each
                            // sheet, and the data columns below follow the same keys.
                            if (!datas[(int) i].ContainsKey(key))
                            {
                                continue;
                            }

                            sheet.SetColumnWidth(index, 256 * 18);
                            var cell = title_row.CreateCell(index);
                            cell.SetCellValue(filter[key].ColumnName);
                            index++;
                        }
                    }
                    successNumber++;
                    // Data rows start at sheet row 1, below the header; record 65536 lands on row
                    // 2 of sheet1.
                    int rowIndex = (int) (i % sheet_row_limit);
                    IRow row = sheet.CreateRow(rowIndex + 1);

                    // DoExport receives the whole list, the new row, the sheet and the record
                    // index; when it returns false the column filling below is skipped for this
                    // record, yet the record is still counted.
                    bool hasRow = table.DoExport(datas, row, sheet, i);

                    if (hasRow)
                    {
                        row = sheet.CreateRow(rowIndex + 1);
                        int j = 0;
                        foreach (string key in filter.Keys)
                        {
                            // Only keys with a heading in this sheet take a column; a record that
                            // lacks one of them leaves its cell empty, so the columns stay under
                            // the header.
                            if (!datas[(int) (i - i % sheet_row_limit)].ContainsKey(key))
                            {
                                continue;
                            }

                            ICell cell = row.CreateCell(j);
                            if (!datas[(int) i].ContainsKey(key))
                            {
                                j++;
                                continue;
                            }

                            object value = datas[(int) i][key];
                            // The filter's column type wins over the runtime type: a Time column
                            // is parsed from the value's ToString text even when the value is
                            // already a DateTime.
                            if (filter[key].ColumnType == ColumnType.Time)
                            {
                                try
                                {
                                    // Time columns become real date cells with the yyyy-MM-dd
                                    // HH:mm:ss style. If parsing fails, the value is written as a
                                    // string, and a null value leaves the cell empty.
                                    cell.SetCellValue(DateTime.Parse(value.ToString()));
                                    cell.CellStyle = dateStyle;
                                }
                                catch (Exception e)
                                {
                                    cell.SetCellValue(value?.ToString());
                                }
                            }
                            else if (value is int)
                            {
                                // Only boxed int, float, double and bool become numeric or boolean
                                // cells; long, decimal, DateTime and other types fall through to
                                // their string form.
                                cell.SetCellValue((int) value);
                            }
                            else if (value is float)
                            {
                                cell.SetCellValue((float) value);
                            }
                            else if (value is double)
                            {
                                cell.SetCellValue((double) value);
                            }
                            else if (value is bool)
                            {
                                cell.SetCellValue((bool) value);
                            }
                            else
                            {
                                // A null value leaves the cell empty.
                                cell.SetCellValue(value?.ToString());
                            }
                            j++;
                        }
                    }
                    if (successNumber % progress == 0)
                    {
                        int c = (int) (successNumber / progress);
                        if (c > 100)
                        {
                            c = 100;
                        }
                        ChangeProgress("正在导出，请稍后", c, 100);
                    }
                }
                // Reported before the workbook is serialised, so 100 is reached while the file is
                // still being written.
                ChangeProgress("正在写入文件, 请稍后", 100, 100);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The workbook is serialised in memory first; the file is only opened after
                    // Write has finished, and FileMode.Create replaces any existing file.
                    workbook.Write(ms);
                    using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        byte[] data = ms.ToArray();
                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                    }
                    workbook = null;
                }

                success = (int) successNumber;
            }
            catch (Exception e)
            {
                success = 0;
            }

            return success;
        }

        /// <summary>
        /// Writes the first table of ds as tab-separated gb2312 text, a header line then one line
        /// per data row, and returns the row count, or 0 on any exception. An empty table still
        /// writes a header-only file and returns 0.
        /// </summary>
        public int SimpleWriteExcel(DataSet ds, string path)
        {
            int success = 0;

            try
            {
                long totalCount = ds.Tables[0].Rows.Count; // total count
                Thread.Sleep(1000);
                long successNumber = 0;

                float percent = 0;

                StreamWriter WriterStream =
                    new StreamWriter(path, false, Encoding.GetEncoding("gb2312"));

                StringBuilder str = new StringBuilder();

                for (int i = 0; i < ds.Tables[0].Columns.Count; ++i)
                {
                    // Each value is written as ="value", a text formula, so a spreadsheet that
                    // opens the file shows it as literal text, keeping leading zeros.
                    str.Append(
                        "=\"" + ds.Tables[0].Columns[i].ColumnName.ToString() + "\"\t"); 
                }

                str.Append(Environment.NewLine);

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    successNumber++;
                    // Percent of rows done: with 4 rows it goes 25, 50, 75, 100, reported once per
                    // row.
                    percent = (float) (100 * successNumber) / (float) totalCount;
                    for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                    {
                        str.Append("=\"" + ds.Tables[0].Rows[i][j].ToString() + "\"\t"); 
                    }

                    str.Append(Environment.NewLine);

                    worker.ReportProgress((int) percent);
                }

                WriterStream.Write(str.ToString());
                WriterStream.Flush();
                WriterStream.Close();
                success = (int) successNumber;
            }
            catch (Exception e)
            {
                success = 0;
            }

            return success;
        }

        /// <summary>
        /// Returns false when the dialog is cancelled or no file name is given. The export itself
        /// runs through worker_DoWork on the calling thread, and the result is read from rowCount,
        /// the value stored by that WriteExcel run.
        /// </summary>
        public bool ExcelExport(SaveFileDialog saveFile, List<Dictionary<string, object>> dataTable, string fileName, ITable table, Dictionary<string, TableParams> fields)
        {
            if (dataTable == null)
            {
                return false;
            }
            bool isSuccess = false;

            saveFile.Title = "保存的excel文件";
            saveFile.InitialDirectory = "c:\\";
            saveFile.Filter = "Excel97-2003 (*.xls)|*.xls|All Files (*.*)|*.*";   //筛选文件
            saveFile.FileName = fileName;
            if (saveFile.ShowDialog() == true)
            {
                if (saveFile.FileName == "" || saveFile.FileName == null)
                {
                    return false;
                }

                string FilePath = saveFile.FileName; // 获取路径
                if (dataTable == null)
                {
                    return false;
                }
                ImportParams p = new ImportParams();
                p.Datas = dataTable;
                p.FilePath = FilePath;
                p.Table = table;
                p.Fields = fields;
                // Runs the export on this thread, so rowCount holds this export's count.
                worker_DoWork(worker, new DoWorkEventArgs(p));
                // rowCount is 0 for empty input and for a failed write, so both give false.
                if (rowCount > 0)
                {
                    isSuccess = true;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Same as ExcelExport without the dialog or ImportParams: true only when WriteExcel walked
        /// at least one record, so an empty filter, an empty list or a failure all give false.
        /// </summary>
        public bool ExcelExportByPath(List<Dictionary<string, object>> dataTable, string filePath, ITable table, Dictionary<string, TableParams> filter)
        {
            bool isSuccess = false;

            if (dataTable == null)
            {
                return false;
            }

            int n = WriteExcel(dataTable, filePath, table, filter);

            if (n > 0)
            {
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Converts to a percentage with integer division, 100 * successNumber / count, and passes
        /// the title as the user state; callers here pass count 100, so the value equals
        /// successNumber. A count of 0 would throw DivideByZeroException.
        /// </summary>
        public void ChangeProgress(string title, int successNumber, int count)
        {
            worker?.ReportProgress(100 * successNumber / count, title);
        }
    }
    /// <summary>
    /// Argument bag for worker_DoWork, which reads Datas, FilePath, Table and Fields.
    /// </summary>
    public class ImportParams
    {
        public string FilePath { get; set; }
        public string DatabaseName { get; set; }
        public BaseDao Dao { get; set; }
        public Dictionary<string, TableParams> Fields { get; set; }
        public ITable Table { get; set; }
        public List<Dictionary<string, object>> Datas { get; set; }
    }
}
