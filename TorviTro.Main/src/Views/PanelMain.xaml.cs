/*
 * Code-behind for a UserControl whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace TorviTro.Main.Views
{
    public partial class PanelMain : UserControl
    {
        public PanelMain()
        {
            InitializeComponent();
        }
    }
}
