/*
 * Carries the chosen file path and field map from ReadDataByFile to SimpleWorkHandler.
 */
using System.Collections.Generic;

namespace TorviTro.Ui.Excel
{
    public class ImportParams
    {
        public string FilePath { get; set; }

        public Dictionary<string, ExcelParams> Fields { get; set; }
    }
}
