/*
 * Plain data for one Block element read from a map file. ShapeConfigUtil fills it with Location
 * already shifted by BlockBean.Offset and Color already turned into a brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TorviTro.Main.Views.Map.Controllers.Beans;

namespace TorviTro.Main.Views.Map.Controllers.Config
{
    public class ShapeConfigBean:IConfigItem
    {
        public string? Name { get; set; }
        public string? Text { get; set; }
        public string? Content { get; set; }
        public Size Size { get; set; }
        public Point Location { get; set; }
        public Brush? Color { get; set; }
        public Dock TextDirection { get; set; }
        public BlockType Block { get; set; }
        public int FontSize { get; set; }
    }
}
