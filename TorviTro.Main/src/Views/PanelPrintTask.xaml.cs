/*
 * Hosts the print task table, adding TablePrintTask's control to PanelContent once the XAML has
 * loaded.
 */
using TorviTro.Main.Views.Table;

namespace TorviTro.Main.Views
{
    public partial class PanelPrintTask
    {
        public PanelPrintTask()
        {
            InitializeComponent();
            // Needs PanelContent, which InitializeComponent creates.
            Init();
        }

        private void Init()
        {
            PanelContent.Children.Add(new TablePrintTask().GetUserControl());
        }
    }
}
