/*
 * Holds single process-wide weight and volume stores, so the message handler and every reader
 * share the same latest values.
 */
using TorviTro.Scan.Common.Service;

namespace TorviTro.Scan.Common.Config
{
    /// <summary>
    /// 扫描服务端推送数据的持有者
    /// </summary>
    public class ServicesTool
    {
        public static WeightService WeightService { get; } = new WeightService();

        public static BarcodeService BarcodeService { get; } = new BarcodeService();
    }
}
