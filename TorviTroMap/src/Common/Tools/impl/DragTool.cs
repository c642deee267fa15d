/*
 * Moves the current selection with the mouse. Begin takes a snapshot of every selected item and
 * all of its nested child nodes, together with their start positions. Each Move then shifts every
 * item from its snapshot by the pointer's total travel. End reports the new bounds to the view's
 * controller, but only if something actually moved. Calls must run in the order Begin, any number
 * of Move, then End; a Move with no Begin before it does nothing. Resize grows or shrinks a node
 * only when ResizeAble is set and the node allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TorviTroMap.Common.Items;
using TorviTroMap.Common.Items.Node;

namespace TorviTroMap.Common.Tools.impl
{
    /// <summary>
    /// 拖动工具：移动选中图元（连同组合的子节点），缩放可缩放节点，结束时报告 Controller.UpdateItemsBounds
    /// </summary>
    public class DragTool
    {
        private readonly MapView _view;
        private bool _moveAble = true;
        private Point _start;
        private List<MapItem> _items;
        /// <summary>
        /// _origins[i] is the start location of _items[i]. Begin builds both lists together, so
        /// they must stay index-aligned.
        /// </summary>
        private List<Point> _origins;
        private bool _moved;

        public DragTool(MapView view)
        {
            _view = view;
        }

        public bool ResizeAble { get; private set; }

        public void IsMoveAble(bool moveAble)
        {
            _moveAble = moveAble;
        }

        public void IsResizeAble(bool resizeAble)
        {
            ResizeAble = resizeAble;
            foreach (var item in _view.Selection) item.UpdateState();
        }

        internal bool Begin(Point start)
        {
            if (!_moveAble) return false;
            _items = new List<MapItem>();
            foreach (var item in _view.Selection) AddWithChildren(item);
            _origins = _items.Select(item => MapView.GetBounds(item).Location).ToList();
            _start = start;
            _moved = false;
            return true;
        }

        private void AddWithChildren(MapItem item)
        {
            // The Contains check stops an item that is reached twice from being moved twice, for
            // example a selected child whose group is also selected.
            if (_items.Contains(item)) return;
            _items.Add(item);
            if (!(item is Node node)) return;
            foreach (var child in node.ChildrenNodes) AddWithChildren(child);
        }

        internal void Move(Point point)
        {
            if (_items == null) return;
            // The delta is measured from the press point, not from the last move, so positions
            // never drift. Pressing at (10,10) and moving to (15,12) puts an item that started at
            // (100,50) at (105,52).
            var delta = point - _start;
            for (var i = 0; i < _items.Count; i++)
            {
                Canvas.SetLeft(_items[i], _origins[i].X + delta.X);
                Canvas.SetTop(_items[i], _origins[i].Y + delta.Y);
            }
            _moved = true;
        }

        internal void End()
        {
            // A press and release with no Move between them reports nothing, and clearing _items
            // makes later Move calls no-ops until the next Begin.
            if (_items != null && _moved) Report(_items.ToArray());
            _items = null;
        }

        internal void Resize(Node node, double dx, double dy)
        {
            if (!ResizeAble || !node.CanResize) return;
            var bounds = MapView.GetBounds(node);
            // dx and dy are added to the current size and clamped at 1. A width of 30 with dx -40
            // gives 1, not -10.
            node.Width = Math.Max(1, bounds.Width + dx);
            node.Height = Math.Max(1, bounds.Height + dy);
        }

        internal void Report(MapItem[] items)
        {
            // When there is no controller, nothing is reported.
            _view.Controller?.UpdateItemsBounds(items, items.Select(MapView.GetBounds).ToArray());
        }
    }
}
