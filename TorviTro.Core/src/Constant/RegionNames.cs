namespace TorviTro.Core.Constant
{
    /// <summary>
    /// 区域名称
    /// </summary>
    public static class RegionNames
    {
        /// <summary>
        /// 主窗口内容区域（登录界面、主面板）
        /// </summary>
        public const string ContentRegion = "ContentRegion";

        /// <summary>
        /// 主面板的选项卡区域
        /// </summary>
        public const string MainTabRegion = "MainTabRegion";
    }
}
