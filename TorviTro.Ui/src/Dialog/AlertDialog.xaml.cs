/*
 * Code-behind for the alert dialog view; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace TorviTro.Ui.Dialog
{
    /// <summary>
    /// AlertDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AlertDialog : UserControl
    {
        public AlertDialog()
        {
            InitializeComponent();
        }
    }
}
