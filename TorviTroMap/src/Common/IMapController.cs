/*
 * Interface through which the map canvas hands edits back to the model. It covers new bounds after
 * a drag or resize, link changes, and routed commands such as Delete from MapView, including
 * whether each command may run.
 */
using System.Windows;
using System.Windows.Input;
using TorviTroMap.Common.Items;
using TorviTroMap.Common.Items.Link;

namespace TorviTroMap.Common
{
    /// <summary>
    /// 图控器：MapView 把图元的修改和命令交给它，由它写回数据模型
    /// </summary>
    public interface IMapController
    {
        /// <summary>
        /// 拖动或缩放结束后的新位置和大小，items 与 bounds 一一对应
        /// </summary>
        void UpdateItemsBounds(MapItem[] items, Rect[] bounds);

        void UpdateLink(LinkInfo initialState, ILink link);

        void ExecuteCommand(ICommand command, object parameter);

        bool CanExecuteCommand(ICommand command, object parameter);
    }
}
