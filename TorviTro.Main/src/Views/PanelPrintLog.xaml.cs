/*
 * Hosts the print log table by adding the control built by TablePrintLog into PanelContent after
 * the XAML loads.
 */
using System.Windows.Controls;
using TorviTro.Main.Views.Table;

namespace TorviTro.Main.Views
{
    public partial class PanelPrintLog : UserControl
    {
        public PanelPrintLog()
        {
            InitializeComponent();
            // Init must follow InitializeComponent, which creates PanelContent.
            Init();
        }

        private void Init()
        {
            PanelContent.Children.Add(new TablePrintLog().GetUserControl());
        }
    }
}
