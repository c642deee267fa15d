// Stand-in for HandyControl's Growl notifications (HandyControl.Controls), written from this program's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace HandyControl.Controls
{
    /// <summary>
    /// Short messages stacked in a small window at the top right of the screen: Info closes after six seconds,
    /// Error when clicked. Callable from any thread. The token names no other host here.
    /// </summary>
    public static class Growl
    {
        private static Window _window;

        /// <summary>
        /// The token is ignored, and every message goes to the stub's own topmost window at the top
        /// right of the screen. HandyControl's Growl.Info shows in the panel marked as the Growl
        /// parent inside the app, and leaves desktop messages to InfoGlobal.
        /// </summary>
        public static void Info(string message, string token = "") => Show(message, Brushes.SteelBlue, true);

        public static void Error(string message, string token = "") => Show(message, Brushes.IndianRed, false);

        private static void Show(string message, Brush brush, bool autoClose)
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                var item = new Border
                {
                    Background = brush, CornerRadius = new CornerRadius(4), Margin = new Thickness(6), Padding = new Thickness(10, 6, 10, 6),
                    Width = 320, Child = new TextBlock { Text = message, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap }
                };
                var host = OpenWindow();
                host.Children.Insert(0, item);
                void Close()
                {
                    host.Children.Remove(item);
                    if (host.Children.Count == 0 && _window?.Content == host) _window.Close();
                }
                item.MouseLeftButtonUp += (s, e) => Close();
                if (!autoClose) return;
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(6) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    Close();
                };
                timer.Start();
            }));
        }

        private static Panel OpenWindow()
        {
            if (_window != null) return (Panel)_window.Content;
            var area = SystemParameters.WorkArea;
            _window = new Window
            {
                WindowStyle = WindowStyle.None, AllowsTransparency = true, Background = Brushes.Transparent, Topmost = true,
                ShowInTaskbar = false, ShowActivated = false, SizeToContent = SizeToContent.WidthAndHeight,
                Left = area.Right - 340, Top = area.Top + 10, Content = new StackPanel()
            };
            var main = Application.Current.MainWindow;
            if (main != null && main != _window && main.IsVisible) _window.Owner = main;
            _window.Closed += (s, e) => _window = null;
            _window.Show();
            return (Panel)_window.Content;
        }
    }
}
