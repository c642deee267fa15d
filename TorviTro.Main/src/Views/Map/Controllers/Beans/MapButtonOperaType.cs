namespace TorviTro.Main.Views.Map.Controllers.Beans
{
    /// <summary>
    /// Values are numbered 0 to 16 by declaration order. Inserting or reordering members changes
    /// the number of every later member.
    /// </summary>
    public enum MapButtonOperaType
    {
        /// <summary>
        /// 新建
        /// </summary>
        New,
        /// <summary>
        /// 打开
        /// </summary>
        Open,
        /// <summary>
        /// 保存
        /// </summary>
        Save,
        /// <summary>
        /// 预览
        /// </summary>
        Preview,
        /// <summary>
        /// 清空
        /// </summary>
        Clear,

        /// <summary>
        /// 打印
        /// </summary>
        Print,

        /// <summary>
        /// 上对齐
        /// </summary>
        AlignTop,

        /// <summary>
        /// 左对齐
        /// </summary>
        AlignLeft,

        /// <summary>
        /// 下对齐
        /// </summary>
        AlignBottom,

        /// <summary>
        /// 右对齐
        /// </summary>
        AlignRight,

        /// <summary>
        /// 水平居中
        /// </summary>
        AlignHorizontalCenter,
        /// <summary>
        /// 垂直居中
        /// </summary>
        AlignVerticalCenter,

        /// <summary>
        /// 水平均分
        /// </summary>
        DistanceHorizontal,
        /// <summary>
        /// 垂直均分
        /// </summary>
        DistanceVertical,
        /// <summary>
        /// 组合
        /// </summary>
        Group,

        /// <summary>
        /// 取消组合
        /// </summary>
        UnGroup,

        /// <summary>
        /// 配置
        /// </summary>
        Setting
    }
}
