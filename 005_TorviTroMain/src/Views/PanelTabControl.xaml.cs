using System.Windows.Controls;

namespace TorviTro.Main.Views
{
    public partial class PanelTabControl : Border
    {
        /// <summary>
        /// Border-based view with no content or logic of its own.
        /// </summary>
        public PanelTabControl()
        {
            InitializeComponent();
        }
    }
}
