namespace TorviTro.Scan.Common.Config
{
    /// <summary>
    /// 扫描配置参数，启动时由配置文件赋值
    /// </summary>
    public class ScanConfigParam
    {
        /// <summary>
        /// 扫描模式
        /// </summary>
        public static ScanModelEnum ScanModel { get; set; } = ScanModelEnum.ScanOpenBox;
    }
}
