namespace TorviTro.Ui.DataGrid.Bean
{
    /// <summary>
    /// 导出列：Name 为表头，IsDate 为日期列
    /// </summary>
    public class DataGridBean
    {
        public string Name { get; set; }

        public bool IsDate { get; set; }
    }
}
