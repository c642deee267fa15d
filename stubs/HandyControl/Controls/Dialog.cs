// Stand-in for HandyControl's Dialog (HandyControl.Controls), written from this program's calls.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    /// <summary>
    /// Shows content over the active window, which stays disabled until the dialog closes; it has no title bar and
    /// no close box. Show returns at once;
    /// Close may be called from any thread. The token names no other host here.
    /// </summary>
    public class Dialog : ContentControl
    {
        private Window _window;

        public event EventHandler Closed;

        public static Dialog Show(object content, string token = "")
        {
            var dialog = new Dialog { Content = content };
            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
            var window = new Window
            {
                Content = dialog, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false, WindowStyle = WindowStyle.None, WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                owner.IsEnabled = false;
            }
            window.Closed += (s, e) =>
            {
                if (window.Owner != null) window.Owner.IsEnabled = true;
                dialog.Closed?.Invoke(dialog, EventArgs.Empty);
            };
            dialog._window = window;
            window.Show();
            return dialog;
        }

        public void Close()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(Close));
                return;
            }
            _window?.Close();
        }
    }
}
