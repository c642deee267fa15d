/*
 * A shape that groups other shapes, blocks or groups, and links each added child back to itself
 * through the child's Group property.
 */
using System.Collections.Generic;

namespace TorviTro.Main.Views.Map.Controllers.Groups
{
    public class GroupBean:ShapeBase
    {
        //组合的子节点（可以是块或组）
        private List<ShapeBase>? _children;
        public List<ShapeBase>? Children {
            get=> _children;
            set
            {
                _children = value;
                OnPropertyChanged(nameof(Children));
            }
        }

        //添加子节点
        public void AddChild(ShapeBase child)
        {
            if(child == null) return;
            if (Children == null)
            {
                // Assigning a new list raises PropertyChanged for Children; later Add calls change
                // the list in place and raise nothing.
                Children = new List<ShapeBase>();
            }
            Children.Add(child);
            child.Group = this;
        }
    }
}
