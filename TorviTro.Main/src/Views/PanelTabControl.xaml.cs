using System.Windows;
using System.Windows.Controls;
using HandyControl.Data;
using TorviTro.Main.ViewModels;

namespace TorviTro.Main.Views
{
    public partial class PanelTabControl : Border
    {
        /// <summary>
        /// Border-based view holding the MainTabRegion tab control; tab closes go to its view model.
        /// </summary>
        public PanelTabControl()
        {
            InitializeComponent();
        }

        // 选项卡关闭事件交给视图模型的命令
        private void TabMain_OnClosing(object sender, CancelRoutedEventArgs e)
        {
            (DataContext as PanelTabControlViewModel)?.ClosingCmd.Execute(e);
        }

        private void TabMain_OnClosed(object sender, RoutedEventArgs e)
        {
            (DataContext as PanelTabControlViewModel)?.ClosedCmd.Execute(e);
        }
    }
}
