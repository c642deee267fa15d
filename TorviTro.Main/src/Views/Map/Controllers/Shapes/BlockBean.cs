/*
 * A single content block on the map, adding its kind, text direction and Content to the shape
 * base. Each setter raises PropertyChanged.
 */
using System.Windows;
using System.Windows.Controls;
using TorviTro.Main.Views.Map.Controllers.Beans;

namespace TorviTro.Main.Views.Map.Controllers.Shapes
{
    public class BlockBean : ShapeBase
    {
        /// <summary>
        /// Shared by all blocks; ShapeConfigUtil adds this (50, 20) shift to block coordinates read
        /// from a file.
        /// </summary>
        public static Vector Offset { get; } = new Vector(50, 20);

        /// <summary>
        /// Left unset, Type is Text, the first BlockType value.
        /// </summary>
        private BlockType _type;
        private Dock _textDirection = Dock.Top;
        private string? _content;

        /// <summary>
        /// 文字方向
        /// </summary>
        public Dock TextDirection
        {
            get => _textDirection;
            set
            {
                _textDirection = value;
                OnPropertyChanged(nameof(TextDirection));
            }
        }

        /// <summary>
        /// 块类型
        /// </summary>
        public BlockType Type
        {
            get => _type;
            set
            {
                _type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// 隐藏文本
        /// </summary>
        public string? Content
        {
            get => _content;
            set
            {
                _content = value;
                OnPropertyChanged(nameof(Content));
            }
        }
    }
}
