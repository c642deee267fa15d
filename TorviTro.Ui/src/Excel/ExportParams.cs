/*
 * Bundles the rows, output path and column filter that worker_DoWork passes to WriteExcel.
 */
using System.Collections.Generic;
using TorviTro.Ui.DataGrid.Bean;

namespace TorviTro.Ui.Excel
{
    public class ExportParams
    {
        public List<Dictionary<string, object>> Data { get; set; }

        public string Path { get; set; }

        public Dictionary<string, DataGridBean> Filter { get; set; }
    }
}
