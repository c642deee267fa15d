/*
 * Handles clicks on map items and builds or dissolves group nodes. Select walks up from the
 * clicked element to its MapItem and then to that item's outermost group. It then updates the
 * view's Selection according to whether Ctrl is held. Group and UnGroup only link or unlink parent
 * and child nodes; adding the group to the canvas or removing it is left to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TorviTroMap.Common.Items;
using TorviTroMap.Common.Items.Node;
using TorviTroMap.Common.Utils;

namespace TorviTroMap.Common.Tools.impl
{
    /// <summary>
    /// 选择工具：点击选中图元（Ctrl 多选），组合与取消组合
    /// </summary>
    public class SelectTool
    {
        private readonly MapView _view;

        public SelectTool(MapView view)
        {
            _view = view;
        }

        /// <summary>
        /// 按下时选中；返回被按住且选中的图元，空白处清空选择并返回 null
        /// </summary>
        internal MapItem Select(MouseButtonEventArgs e)
        {
            // The hit element can sit deep inside an item, so FindParent walks up to the nearest
            // MapItem. It gives null for empty canvas.
            var item = VisualHelper.FindParent<MapItem>(e.OriginalSource as DependencyObject);
            // 组合里的节点由最外层组合代表
            while (item is Node node && node.ParentNode != null) item = node.ParentNode;
            var selection = _view.Selection;
            // Clicking empty space or an item that cannot be selected clears the whole selection.
            if (item == null || !item.CanSelect)
            {
                selection.Clear();
                return null;
            }
            // Without Ctrl, an item not yet selected replaces the selection. With Ctrl, a selected
            // item is deselected and null is returned because it is no longer selected; any other
            // item is added.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                // 点已选中的图元保留多选，以便一起拖动
                if (!selection.Items.Contains(item))
                {
                    selection.Clear();
                    selection.Set(item);
                }
            }
            else if (selection.Items.Contains(item))
            {
                selection.Remove(item);
                return null;
            }
            else
            {
                selection.Add(item);
            }
            return item;
        }

        /// <summary>
        /// 用一个组合节点框住 nodes（位置、大小取它们的外接矩形）；没有节点时返回 null。
        /// 组合节点由调用方加入画布
        /// </summary>
        public static Node Group(IEnumerable<Node> nodes)
        {
            var list = nodes.ToList();
            if (list.Count == 0) return null;
            // Rect.Empty united with the first rectangle yields that rectangle. Nodes at
            // (0,0,10,10) and (20,5,10,10) therefore give a group at (0,0) that is 30 by 15.
            var bounds = Rect.Empty;
            foreach (var node in list) bounds.Union(MapView.GetBounds(node));

            var group = new Node { IsGroup = true, Background = Brushes.Transparent, Width = bounds.Width, Height = bounds.Height };
            Canvas.SetLeft(group, bounds.X);
            Canvas.SetTop(group, bounds.Y);
            foreach (var node in list)
            {
                // The links are set both ways. Select's walk to the outermost group uses
                // ParentNode, and DragTool collects children through ChildrenNodes.
                node.ParentNode = group;
                group.ChildrenNodes.Add(node);
            }
            group.UpdateState();
            return group;
        }

        /// <summary>
        /// 子节点回到顶层；组合节点由调用方移出画布
        /// </summary>
        public static void UnGroup(IEnumerable<Node> groups)
        {
            foreach (var group in groups.ToList())
            {
                // Only ParentNode is cleared; the group keeps its ChildrenNodes list.
                foreach (var node in group.ChildrenNodes) node.ParentNode = null;
            }
        }
    }
}
