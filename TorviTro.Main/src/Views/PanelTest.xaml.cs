using System.Windows.Controls;

namespace TorviTro.Main.Views
{
    public partial class PanelTest : UserControl
    {
        /// <summary>
        /// Navigation target registered by MainModule; it shows About.
        /// </summary>
        public PanelTest()
        {
            InitializeComponent();
        }
    }
}
