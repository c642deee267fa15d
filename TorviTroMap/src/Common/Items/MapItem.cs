/*
 * Base class for canvas items: a Border that carries its model object and a selection flag.
 * Setting IsSelected always calls the virtual UpdateState, so subclasses such as Node can redraw
 * their selected look.
 */
using System.Windows.Controls;

namespace TorviTroMap.Common.Items
{
    /// <summary>
    /// 画布上的图元，ModelElement 是它绑定的数据模型
    /// </summary>
    public class MapItem : Border
    {
        private bool _isSelected;

        public object ModelElement { get; set; }

        /// <summary>
        /// 模型名称；不用 FrameworkElement.Name，任何文本都可以
        /// </summary>
        public new string Name { get; set; }

        /// <summary>
        /// 点击时能否被选中
        /// </summary>
        public bool CanSelect { get; set; } = true;

        internal bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                UpdateState();
            }
        }

        /// <summary>
        /// 选中状态或工具开关变化后刷新外观
        /// </summary>
        internal virtual void UpdateState()
        {
        }
    }
}
