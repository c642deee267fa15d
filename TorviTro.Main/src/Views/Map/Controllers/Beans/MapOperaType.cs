namespace TorviTro.Main.Views.Map.Controllers.Beans
{
    /// <summary>
    /// Values are numbered by declaration order: Selected 0, Drag 1, Block 2.
    /// </summary>
    public enum MapOperaType
    {
        /// <summary>
        /// 选中
        /// </summary>
        Selected,
        /// <summary>
        /// 拖拽
        /// </summary>
        Drag,
        /// <summary>
        /// 块
        /// </summary>
        Block
    }
}
