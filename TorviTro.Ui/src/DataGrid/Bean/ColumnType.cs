namespace TorviTro.Ui.DataGrid.Bean
{
    /// <summary>
    /// 表格列类型；DateTime 与 Time 为同一值
    /// </summary>
    public enum ColumnType
    {
        Text,
        Link,
        Time,
        List,
        Button,
        Actions,
        DateTime = Time
    }
}
