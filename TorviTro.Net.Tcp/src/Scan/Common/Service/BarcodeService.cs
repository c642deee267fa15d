using TorviTro.Scan.Common.Bean;

namespace TorviTro.Scan.Common.Service
{
    /// <summary>
    /// 保存最新的体积数据
    /// </summary>
    public class BarcodeService
    {
        private volatile BeanBarcode _barcode;

        /// <summary>
        /// The latest reading, null before any Volume message.
        /// </summary>
        public BeanBarcode Watch()
        {
            return _barcode;
        }

        public void Update(BeanBarcode barcode)
        {
            _barcode = barcode;
        }
    }
}
