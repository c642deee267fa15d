/*
 * Holds one group read from a map file: its name, text, bounds and the block or group entries it
 * contains. AddChild ignores null and creates the list on first use.
 */
using System.Collections.Generic;
using System.Windows;

namespace TorviTro.Main.Views.Map.Controllers.Config
{
    public class GroupConfigBean: IConfigItem
    {
        public string? Name { get; set; }
        public string? Text { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public List<IConfigItem>? Children { get; set; }

        //添加子节点
        public void AddChild(IConfigItem child)
        {
            if(child == null) return;
            Children ??= new List<IConfigItem>();
            Children.Add(child);
        }
    }
}
