// Stand-in for HandyControl's MessageBox (HandyControl.Controls), written from this program's calls.
using System.Windows;

namespace HandyControl.Controls
{
    /// <summary>A modal message box returning the button pressed.</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption = "", MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }
}
