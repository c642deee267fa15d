/*
 * Code-behind for the print status view; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace TorviTro.Main.Views
{
    public partial class PanelPrintStatus
    {
        public PanelPrintStatus()
        {
            InitializeComponent();
        }
    }
}
