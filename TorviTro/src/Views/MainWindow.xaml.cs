/*
 * Code-behind that only builds the window from its XAML. Prism resolves it as the shell.
 */
using System.Windows;

namespace TorviTro.Views
{
    /// <summary>
    /// 主窗口：ContentRegion 先显示登录界面，登录成功后显示主面板
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
