using System.Windows.Controls;

namespace TorviTro.Main.Views
{
    public partial class Overview : UserControl
    {
        /// <summary>
        /// Empty view that MainModule opens first in the main tab region.
        /// </summary>
        public Overview()
        {
            InitializeComponent();
        }
    }
}
