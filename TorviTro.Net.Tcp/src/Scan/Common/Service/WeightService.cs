namespace TorviTro.Scan.Common.Service
{
    /// <summary>
    /// 保存最新的称重数据
    /// </summary>
    public class WeightService
    {
        private volatile string _weight;

        /// <summary>
        /// The latest weight text, null before any Weight message.
        /// </summary>
        public string Watch()
        {
            return _weight;
        }

        public void Update(string weight)
        {
            _weight = weight;
        }
    }
}
