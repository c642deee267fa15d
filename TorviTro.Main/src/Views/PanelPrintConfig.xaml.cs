/*
 * Hosts the printer configuration table by adding the control built by TablePrintConfig into
 * PanelContent after the XAML loads.
 */
using System.Windows.Controls;
using TorviTro.Main.Views.Table;

namespace TorviTro.Main.Views
{
    public partial class PanelPrintConfig : UserControl
    {
        public PanelPrintConfig()
        {
            InitializeComponent();
            // Init must follow InitializeComponent, which creates PanelContent.
            Init();
        }

        private void Init()
        {
            PanelContent.Children.Add(new TablePrintConfig().GetUserControl());
        }
    }
}
