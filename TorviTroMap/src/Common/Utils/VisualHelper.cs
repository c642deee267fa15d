/*
 * Walks up from an element, itself included, to the nearest object of a given type. It follows the
 * visual tree for 2D and 3D visuals and the logical tree for other objects, such as content
 * elements.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TorviTroMap.Common.Utils
{
    public static class VisualHelper
    {
        /// <summary>
        /// 从 child（含自身）向上找第一个 T，找不到返回 null
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            while (child != null && !(child is T))
            {
                child = child is Visual || child is Visual3D
                    ? VisualTreeHelper.GetParent(child)
                    : LogicalTreeHelper.GetParent(child);
            }
            return child as T;
        }
    }
}
