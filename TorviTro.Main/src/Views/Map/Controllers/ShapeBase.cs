/*
 * Base for every shape on the template map, holding name, text, font size, brush, position, size
 * and the owning group. Each setter stores the value and raises PropertyChanged with the
 * property's name, even when the value is unchanged, so bound views refresh on every assignment.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using TorviTro.Main.Views.Map.Controllers.Groups;

namespace TorviTro.Main.Views.Map.Controllers
{
    public class ShapeBase : INotifyPropertyChanged
    {
        //类型名
        private string? _name;
        //显示文本
        private string? _text;

        /// <summary>
        /// Color starts as Gray, the same fallback ShapeConfigUtil uses when a file gives no color.
        /// </summary>
        private Brush _color = Brushes.Gray;
        //字体大小
        private int _fontSize;
        //位置
        private Point _location;
        //大小
        private Size _size;

        //所属组
        private GroupBean? _group;


        public string? Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string? Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public int FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                OnPropertyChanged(nameof(FontSize));
            }
        }

        public Brush? Color
        {
            get => _color;
            set
            {
                _color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public Point Location
        {
            get => _location;
            set
            {
                _location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        public Size Size
        {
            get => _size;
            set
            {
                _size = value;
                OnPropertyChanged(nameof(Size));
            }
        }

        public GroupBean? Group
        {
            get => _group;
            set
            {
                // Group is set by GroupBean.AddChild. This setter does not add the shape to the
                // group's Children, so setting it directly leaves the two sides out of step.
                _group = value;
                OnPropertyChanged(nameof(Group));
            }
        }

        //输出描述信息
        public override string ToString()
        {
            // Returns the runtime type name, for example BlockBean for a block, not the Name
            // property.
            return GetType().Name;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
