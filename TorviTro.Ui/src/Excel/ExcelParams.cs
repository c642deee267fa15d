/*
 * Pairs a field key with the column heading it is shown under; ImportExcel receives its field maps
 * with this as the value type.
 */
namespace TorviTro.Ui.Excel
{
    public class ExcelParams
    {
        public ExcelParams(string fieldName, string columnName)
        {
            FieldName = fieldName;
            ColumnName = columnName;
        }

        /// <summary>
        ///     列字段
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        ///     列名称
        /// </summary>
        public string ColumnName { get; set; }
    }
}
