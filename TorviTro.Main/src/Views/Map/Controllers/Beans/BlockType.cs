namespace TorviTro.Main.Views.Map.Controllers.Beans
{
    /// <summary>
    /// Stored in layout files by name through the "Type" attribute. Renaming a member makes old
    /// files load as Text.
    /// </summary>
    public enum BlockType
    {
        /// <summary>
        /// 文本
        /// </summary>
        Text,
        /// <summary>
        /// 条形码
        /// </summary>
        Barcode,
        /// <summary>
        /// 二维码
        /// </summary>
        QrCode,
        /// <summary>
        /// 表格
        /// </summary>
        Table,
        /// <summary>
        /// 线条
        /// </summary>
        Line
    }
}
