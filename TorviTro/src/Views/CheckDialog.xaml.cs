/*
 * Code-behind for the check dialog, a Border; on unload it stops the view model's live reading
 * loop when the data context is that view model.
 */
using System.Windows.Controls;
using TorviTro.ViewModels;

namespace TorviTro.Views
{
    /// <summary>
    /// CheckDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CheckDialog : Border
    {
        public CheckDialog()
        {
            InitializeComponent();
            Unloaded += (sender, e) => (DataContext as CheckDialogViewModel)?.StopWatch();
        }
    }
}
