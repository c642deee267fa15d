using System.Windows.Controls;

namespace TorviTro.Main.Views
{
    public partial class PanelTest : UserControl
    {
        /// <summary>
        /// Empty navigation target registered by MainModule.
        /// </summary>
        public PanelTest()
        {
            InitializeComponent();
        }
    }
}
