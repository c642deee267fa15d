/*
 * A white, focusable Canvas that clips its content, places items by Canvas.Left and Canvas.Top,
 * and zooms through a layout transform. On a left-button press it takes focus and asks the select
 * tool for the hit item. If the drag tool agrees to begin, the view captures the mouse. While the
 * mouse is captured, moves go to the drag tool, and losing capture, including on button release,
 * ends the drag. Delete is routed to the Controller, which decides both whether it can run and
 * what it does. Removing a visual child also removes it from the selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TorviTroMap.Common.Items;
using TorviTroMap.Common.Items.Node;
using TorviTroMap.Common.Tools.impl;

namespace TorviTroMap.Common
{
    /// <summary>
    /// 模板画布：图元按 Canvas.Left/Top 摆放；点击选中，拖动移动，Delete 交给 Controller
    /// </summary>
    public class MapView : Canvas
    {
        /// <summary>
        /// Using a LayoutTransform means zoom changes the size the canvas takes in layout, not just
        /// how it is drawn.
        /// </summary>
        private readonly ScaleTransform _scale = new ScaleTransform(1, 1);
        private readonly SelectTool _selectTool;

        public MapView()
        {
            Background = Brushes.White;
            Focusable = true;
            ClipToBounds = true;
            LayoutTransform = _scale;
            Selection = new Selection();
            DragTool = new DragTool(this);
            LinkTool = new LinkTool();
            CurveTool = new CurveTool();
            _selectTool = new SelectTool(this);
            // With no Controller set, CanExecute is false, so Delete is disabled.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete,
                (sender, e) => Controller?.ExecuteCommand(e.Command, e.Parameter),
                (sender, e) => e.CanExecute = Controller != null && Controller.CanExecuteCommand(e.Command, e.Parameter)));
        }

        public IMapController Controller { get; set; }

        public Selection Selection { get; }

        public DragTool DragTool { get; }

        public LinkTool LinkTool { get; }

        public CurveTool CurveTool { get; }

        /// <summary>
        /// 缩放比例，1 为原大小
        /// </summary>
        public double Zoom
        {
            // The getter reads only ScaleX. The setter keeps X and Y equal, so Zoom = 1.5 scales
            // both axes to 150%.
            get => _scale.ScaleX;
            set
            {
                _scale.ScaleX = value;
                _scale.ScaleY = value;
            }
        }

        /// <summary>
        /// 在画布上按下左键（工具处理之后）
        /// </summary>
        public event MouseButtonEventHandler MouseDownActionEvent;

        /// <summary>
        /// 找绑定 model 的图元，也找组合里的子节点
        /// </summary>
        public MapItem FindItem(object model)
        {
            // Searches the direct Canvas children and, recursively, each node's ChildrenNodes,
            // comparing model objects by reference. Returns the first match found depth-first, or
            // null.
            return FindItem(Children.OfType<MapItem>(), model);
        }

        private static MapItem FindItem(IEnumerable<MapItem> items, object model)
        {
            foreach (var item in items)
            {
                if (item.ModelElement == model) return item;
                var found = item is Node node ? FindItem(node.ChildrenNodes, model) : null;
                if (found != null) return found;
            }
            return null;
        }

        internal static Rect GetBounds(MapItem item)
        {
            // An unset Left or Top is NaN and counts as 0. An unset Width or Height falls back to
            // the laid-out size, so an item with no Left, no Width and an actual width of 80 gives
            // Rect(0, y, 80, h).
            double x = Canvas.GetLeft(item), y = Canvas.GetTop(item);
            return new Rect(double.IsNaN(x) ? 0 : x, double.IsNaN(y) ? 0 : y,
                double.IsNaN(item.Width) ? item.ActualWidth : item.Width,
                double.IsNaN(item.Height) ? item.ActualHeight : item.Height);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // 先取焦点：属性面板里未提交的编辑先写回，Delete/退格键也由画布接收
            Focus();
            // If no item is hit, no drag begins and the mouse is not captured.
            var item = _selectTool.Select(e);
            if (item != null && DragTool.Begin(e.GetPosition(this)))
            {
                CaptureMouse();
            }
            // Raised after the tools have run, whether or not an item was hit.
            MouseDownActionEvent?.Invoke(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only moves made while the mouse is captured drive the drag, so plain hovering does
            // nothing.
            if (IsMouseCaptured) DragTool.Move(e.GetPosition(this));
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Releasing capture raises LostMouseCapture, which ends the drag. The same path ends
            // it when capture is lost for any other reason.
            if (IsMouseCaptured) ReleaseMouseCapture();
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            DragTool.End();
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // 移出画布的图元不再算选中
            if (visualRemoved is MapItem item) Selection.Remove(item);
        }
    }
}
