// Stand-in for HandyControl's PopupWindow (HandyControl.Controls), written from this program's calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace HandyControl.Controls
{
    /// <summary>A window showing PopupElement under a title bar that drags the window and has a close button.</summary>
    public class PopupWindow : Window
    {
        private readonly ContentPresenter _presenter = new ContentPresenter();

        public PopupWindow()
        {
            var title = new TextBlock { Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(Title)) { Source = this });
            var close = new Button { Content = "✕", Width = 32, Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
            close.Click += (s, e) => Close();
            var bar = new DockPanel { Background = Brushes.WhiteSmoke, Height = 32 };
            DockPanel.SetDock(close, Dock.Right);
            bar.Children.Add(close);
            bar.Children.Add(title);
            bar.MouseLeftButtonDown += (s, e) => DragMove();
            var root = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            root.Children.Add(bar);
            root.Children.Add(_presenter);
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = Brushes.White, Child = root };
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        public object PopupElement
        {
            get => _presenter.Content;
            set => _presenter.Content = value;
        }
    }
}
