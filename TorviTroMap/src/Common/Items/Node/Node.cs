/*
 * Builds a node's visual tree in code. A dock panel holds the title text and the content
 * presenter, and a ports canvas, a dashed frame and a bottom-right resize thumb are stacked on top
 * of it in one Grid cell. Most properties simply forward to those inner elements. UpdateState
 * shows the frame when the node is selected or is a group, blue when selected and gray otherwise.
 * It shows the thumb only when the node is selected and resizable, its visual parent is a MapView,
 * and that view's drag tool allows resizing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorviTroMap.Common.Items.Node
{
    /// <summary>
    /// 节点：Content 为主体，Text 显示在 TextDirection 一侧；组合节点框住 ChildrenNodes
    /// </summary>
    public class Node : MapItem
    {
        private readonly TextBlock _title = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Foreground = Brushes.Black };
        private readonly ContentPresenter _presenter = new ContentPresenter();
        private readonly Canvas _ports = new Canvas();
        /// <summary>
        /// The negative margin draws the frame 2 units outside the node's edge. Turning off hit
        /// testing lets clicks pass through to the node underneath.
        /// </summary>
        private readonly Rectangle _frame = new Rectangle
        {
            StrokeDashArray = new DoubleCollection { 2, 2 }, Margin = new Thickness(-2),
            IsHitTestVisible = false, Visibility = Visibility.Collapsed
        };
        /// <summary>
        /// An 8x8 thumb with a margin of -4 sits centered on the bottom-right corner.
        /// </summary>
        private readonly Thumb _thumb = new Thumb
        {
            Width = 8, Height = 8, Margin = new Thickness(-4), Cursor = Cursors.SizeNWSE, Visibility = Visibility.Collapsed,
            HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom
        };

        public Node()
        {
            // The title is docked to the top before it is added, so by default it sits above the
            // content. TextDirection can move it later.
            DockPanel.SetDock(_title, Dock.Top);
            var dock = new DockPanel();
            dock.Children.Add(_title);
            dock.Children.Add(_presenter);
            var root = new Grid();
            root.Children.Add(dock);
            root.Children.Add(_ports);
            // Children added later draw on top, so the frame and thumb overlay the content and
            // ports.
            root.Children.Add(_frame);
            root.Children.Add(_thumb);
            Child = root;

            // 右下角手柄缩放，松开后报告新边界
            _thumb.DragDelta += (sender, e) => View?.DragTool.Resize(this, e.HorizontalChange, e.VerticalChange);
            // DragDelta resizes step by step through the parent view's drag tool, and only
            // DragCompleted reports the node. If the node's parent is not a MapView, both handlers
            // do nothing.
            _thumb.DragCompleted += (sender, e) => View?.DragTool.Report(new MapItem[] { this });
        }

        public object Content
        {
            get => _presenter.Content;
            set => _presenter.Content = value;
        }

        public string Text
        {
            get => _title.Text;
            set => _title.Text = value;
        }

        public Dock TextDirection
        {
            get => DockPanel.GetDock(_title);
            set => DockPanel.SetDock(_title, value);
        }

        /// <summary>
        /// 文本颜色
        /// </summary>
        public Brush Brush
        {
            get => _title.Foreground;
            set => _title.Foreground = value;
        }

        public Visibility TitleVisibility
        {
            get => _title.Visibility;
            set => _title.Visibility = value;
        }

        public UIElementCollection Ports => _ports.Children;

        public bool CanResize { get; set; }

        /// <summary>
        /// 所属组合，顶层节点为 null
        /// </summary>
        public Node ParentNode { get; internal set; }

        /// <summary>
        /// 组合的子节点；取消组合后仍保留，供调用方读取
        /// </summary>
        public List<Node> ChildrenNodes { get; } = new List<Node>();

        public bool IsGroup { get; internal set; }

        /// <summary>
        /// Only a direct MapView parent counts. If the visual parent is anything else, this returns
        /// null.
        /// </summary>
        private MapView View => VisualTreeHelper.GetParent(this) as MapView;

        internal override void UpdateState()
        {
            _frame.Visibility = IsSelected || IsGroup ? Visibility.Visible : Visibility.Collapsed;
            _frame.Stroke = IsSelected ? Brushes.DodgerBlue : Brushes.Gray;
            var view = View;
            // For example, a selected, resizable node still gets no thumb if the view's drag tool
            // has ResizeAble off.
            _thumb.Visibility = IsSelected && CanResize && view != null && view.DragTool.ResizeAble
                ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
