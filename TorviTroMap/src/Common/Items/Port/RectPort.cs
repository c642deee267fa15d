/*
 * A non-drawing element that stores, for each side, whether a link may be drawn from it.
 * IsCreateLink overwrites all four flags in left, top, right, bottom order; each flag starts as
 * true.
 */
using System.Windows;

namespace TorviTroMap.Common.Items.Port
{
    /// <summary>
    /// 节点上的矩形端口（连线的锚点），本身不绘制
    /// </summary>
    public class RectPort : FrameworkElement
    {
        // 左、上、右、下四边能否拉出连线
        private readonly bool[] _createLink = { true, true, true, true };

        public void IsCreateLink(bool left, bool top, bool right, bool bottom)
        {
            _createLink[0] = left;
            _createLink[1] = top;
            _createLink[2] = right;
            _createLink[3] = bottom;
        }
    }
}
