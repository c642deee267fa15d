/*
 * Holds one flag, set through IsChangeAble, that tells whether the bend points of a link may be
 * changed.
 */
namespace TorviTroMap.Common.Tools.impl
{
    /// <summary>
    /// 曲线工具：记录连线的弯曲点能否修改
    /// </summary>
    public class CurveTool
    {
        public bool ChangeAble { get; private set; }

        public void IsChangeAble(bool changeAble)
        {
            ChangeAble = changeAble;
        }
    }
}
