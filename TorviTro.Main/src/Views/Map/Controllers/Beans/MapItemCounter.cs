/*
 * Produces numbered names for map items by joining a fixed prefix with the current index run
 * through FormatZero(3). The index starts at the given value, 1 by default, and changes only
 * through Update, which adds one, and Reset.
 */
using TorviTroCommon.Common.Utils;

namespace TorviTro.Main.Views.Map.Controllers.Beans
{
    public class MapItemCounter
    {
        private readonly string _prefix;

        /// <summary>
        /// 计数器
        /// </summary>
        public int Index { get; private set; }
        public string Content => $"{_prefix}{Index.ToString().FormatZero(3)}";

        public MapItemCounter(string prefix, int index = 1)
        {
            _prefix = prefix;
            Index = index;
        }

        /// <summary>
        /// 数字递增
        /// </summary>
        public void Update()
        {
            Index += 1;
        }

        /// <summary>
        /// 重置数字到指定索引
        /// </summary>
        /// <param name="index"></param>
        public void Reset(int index = 1)
        {
            Index = index;
        }
    }
}
