using System.Windows.Controls;

namespace TorviTro.Main.Views
{
    public partial class Overview : UserControl
    {
        /// <summary>
        /// View that MainModule opens first in the main tab region; it shows About.
        /// </summary>
        public Overview()
        {
            InitializeComponent();
        }
    }
}
