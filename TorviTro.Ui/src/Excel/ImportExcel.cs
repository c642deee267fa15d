/*
 * Imports a user-chosen file into a DataSet through a single lazily created instance.
 * ReadDataByFile shows the open dialog, packs the path and field map into ImportParams, and calls
 * SimpleWorkHandler directly on the calling thread. SimpleWorkHandler picks a parser by file
 * extension and stores the result in the shared data field, which ReadDataByFile then returns.
 * Workbooks give one DataTable per sheet, with row 0 as the headings. Text files are split on
 * commas, with the first line as the headings. Failures are shown to the user and give a null
 * result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace TorviTro.Ui.Excel
{
    public class ImportExcel
    {
        /// <summary>
        /// Holds the most recently parsed DataSet; it is assigned by SimpleWorkHandler.
        /// </summary>
        private DataSet data;
        /// <summary>
        /// Created on the first read of Instance; the private constructor keeps other code from
        /// making more instances.
        /// </summary>
        private static ImportExcel _instance;

        public static ImportExcel Instance
        {
            get => _instance ?? (_instance = new ImportExcel());
        }

        /// <summary>
        ///     导入数据进度
        /// </summary>
        private BackgroundWorker _worker = null;

        private ImportExcel()
        {
        }

        /// <summary>
        ///     打开文件导入数据
        /// </summary>
        public DataSet ReadDataByFile(OpenFileDialog openFile, Dictionary<string, ExcelParams> fields)
        {
            // Exceptions from the dialog or from setting up the import are swallowed, and null is
            // returned. Parsing errors are already handled inside SimpleWorkHandler.
            try
            {
                // The filter only limits what the dialog lists; the file's extension, not the
                // chosen filter entry, decides how it is parsed.
                openFile.Filter = "excel文件|*.xls|excel文件|*.xlsx|txt文本|*.txt";
                if (openFile.ShowDialog() == true)
                {
                    //做导入操作
                    _worker = new BackgroundWorker();

                    ImportParams filePathParams = new ImportParams();
                    filePathParams.FilePath = openFile.FileName;
                    filePathParams.Fields = fields;

                    // The progress and completion handlers are empty, but WorkerReportsProgress
                    // must be true or ReportProgress throws.
                    _worker.DoWork += SimpleWorkHandler;
                    _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
                    _worker.ProgressChanged += WorkerProgressChanged;
                    _worker.WorkerReportsProgress = true;

                    // 在当前线程读完文件，再返回读到的数据
                    SimpleWorkHandler(_worker, new DoWorkEventArgs(filePathParams));
                    // Null when the extension is unsupported, the path or fields are null, or
                    // parsing failed.
                    return data;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        ///     导入数据
        /// </summary>
        private void SimpleWorkHandler(object sender, DoWorkEventArgs e)
        {
            // Cleared first so that a failed or unsupported read never returns the previous file's
            // data.
            data = null;
            try
            {
                // An argument that is not ImportParams throws here and is reported by the catch
                // below.
                ImportParams pa = (ImportParams) e.Argument;
                if (pa == null)
                {
                    return;
                }

                ChangeProgress("正在解析数据", 0, 100);
                string filePath = pa.FilePath;
                Dictionary<string, ExcelParams> fields = pa.Fields;
                // Returning here leaves data null, so ReadDataByFile returns null.
                if (filePath == null || fields == null)
                {
                    return;
                }

                string extension = Path.GetExtension(filePath).ToLowerInvariant();
                string tableName = Path.GetFileNameWithoutExtension(filePath);
                DataSet ds = null;
                // The extension is compared in lower case, so ".XLS" is read as ".xls"; any other
                // extension leaves data null.
                if (extension == ".xls" || extension == ".xlsx")
                {
                    ds = AnalyzeExcel(filePath);
                    data = ds;
                }
                else if (extension == ".txt")
                {
                    ds = AnalyzeTxt(filePath, fields);
                    data = ds;
                }
            }
            catch (Exception exception)
            {
                // data stays null, and the user is told why the import failed.
                HandyControl.Controls.Growl.Error(exception.Message, "");
            }
        }

        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        ///     解析excel
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private DataSet AnalyzeExcel(string filePath)
        {
            // Each sheet becomes one DataTable, added in sheet order. Only columns with a
            // non-empty heading in row 0 are kept. Every other non-null row becomes a data row, in
            // which each cell maps to the column of its heading.
            IWorkbook workbook = null;
            DataSet ds = new DataSet();
            try
            {
                using (FileStream filestream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // HSSF for .xls, XSSF for .xlsx
                    workbook = WorkbookFactory.Create(filestream);
                }
            }
            catch (Exception exception)
            {
                // Rethrown to SimpleWorkHandler's catch, which leaves data null.
                throw exception;
            }

            // Reached only when the workbook opened; an open failure is rethrown out of this
            // method.
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                ISheet sheet = workbook.GetSheetAt(i);
                var rows = sheet.GetRowEnumerator();
                DataTable pTable = new DataTable();
                // Maps table column positions to sheet column indexes. For example, headings in
                // sheet columns 0 and 2 with column 1 blank give [0, 2], so a data row's cell 2
                // lands in table column 1.
                List<int> columnsNumber = new List<int>();
                while (rows.MoveNext())
                {
                    IRow row = (IRow) rows.Current;
                    DataRow newRow = pTable.NewRow();
                    if (row != null)
                    {
                        // LastCellNum is one past the last cell index, and -1 for a row with no
                        // cells, so such a row adds no values.
                        for (int j = 0; j < row.LastCellNum; j++)
                        {
                            // Headings come only from the row numbered 0. If a sheet has no row 0,
                            // no columns are created and every data cell is skipped.
                            if (row.RowNum == 0)
                            {
                                // A missing heading cell gives null; a numeric heading is read as
                                // its text.
                                String columnName = row.GetCell(j)?.ToString();
                                if (columnName != null && !columnName.Equals(""))
                                {
                                    // A repeated heading makes Columns.Add throw
                                    // DuplicateNameException, which fails the whole import.
                                    pTable.Columns.Add(columnName);
                                    columnsNumber.Add(j);
                                }
                            }
                            else
                            {
                                if (!columnsNumber.Contains(j))
                                {
                                    continue;
                                }

                                int columnIndex = columnsNumber.IndexOf(j);
                                //如果单元格为空的话,返回的是null
                                ICell cell = row.GetCell(j);
                                //这个判断很关键，空了会引起异常
                                if (cell == null)
                                {
                                    // A missing cell is stored as an empty string rather than left
                                    // as DBNull.
                                    newRow[columnIndex] = "";
                                }
                                else
                                {
                                    // Date-formatted numerics become DateTime and other numerics
                                    // double; booleans become bool, and everything else is read as
                                    // a string. A formula cell is read by the type of its cached result.
                                    CellType cellType = cell.CellType == CellType.Formula
                                        ? cell.CachedFormulaResultType : cell.CellType;
                                    if (cellType == CellType.Numeric)
                                    {
                                        if (DateUtil.IsCellDateFormatted(cell))
                                            newRow[columnIndex] = cell.DateCellValue;
                                        else
                                            newRow[columnIndex] = cell.NumericCellValue;
                                    }
                                    else if (cellType == CellType.Boolean)
                                    {
                                        newRow[columnIndex] = cell.BooleanCellValue;
                                    }
                                    else
                                    {
                                        newRow[columnIndex] = cell.StringCellValue;
                                    }
                                }
                            }
                        }
                    }

                    // The heading row is not stored as data.
                    if (row != null && row.RowNum != 0)
                    {
                        pTable.Rows.Add(newRow);
                    }
                }

                // Tables are added without names, so the DataSet gives them default names; callers
                // find each sheet's table by position.
                ds.Tables.Add(pTable);
            }

            return ds;
        }

        /// <summary>
        /// The first line gives the column names, and each later line is split on every comma, with
        /// no handling of quoted fields. For example, with headings "a,b", the line "1,2,3" fills
        /// a=1 and b=2 and drops 3, while "1" leaves b as DBNull. fields is only tested for null.
        /// </summary>
        private DataSet AnalyzeTxt(string filePath, Dictionary<string, ExcelParams> fields)
        {
            DataSet ds = new DataSet();
            try
            {
                DataTable table = new DataTable();

                // Read as UTF-8; a byte-order mark, if present, decides the encoding instead.
                using (StreamReader streamReader = new StreamReader(filePath, Encoding.UTF8))
                {
                    string line;
                    int index = 0;
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        string[] parts = line.Split(',');
                        if (fields != null)
                        {
                            if (index == 0)
                            {
                                foreach (string part in parts)
                                {
                                    // An empty heading gets a default column name, while a
                                    // repeated heading throws DuplicateNameException.
                                    table.Columns.Add(part);
                                }

                                index++;
                                continue;
                            }

                            var newRow = table.NewRow();
                            for (int j = 0; j < parts.Length; j++)
                            {
                                if (j < table.Columns.Count)
                                {
                                    newRow[j] = parts[j];
                                }
                            }

                            table.Rows.Add(newRow);
                        }

                        index++;
                    }
                }

                ds.Tables.Add(table);
            }
            catch (Exception)
            {
                // 处理文件读取异常
                // Rethrown to SimpleWorkHandler's catch, which reports it.
                throw;
            }

            return ds;
        }

        /// <summary>
        /// Same percentage rule as the exporter. Before the first import, _worker is null and the
        /// call does nothing.
        /// </summary>
        public void ChangeProgress(string title, int successNumber, int count)
        {
            _worker?.ReportProgress(100 * successNumber / count, title);
        }
    }
}
