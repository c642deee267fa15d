namespace TorviTro.Scan.Common.Config
{
    /// <summary>
    /// 扫描模式
    /// </summary>
    public enum ScanModelEnum
    {
        /// <summary>
        /// 扫码开箱
        /// </summary>
        ScanOpenBox
    }
}
