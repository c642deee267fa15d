/*
 * Code-behind that copies the password box's text into the view model, because a PasswordBox's
 * Password cannot be data-bound.
 */
using System.Windows;
using System.Windows.Controls;
using TorviTro.Login.ViewModels;

namespace TorviTro.Login.Views
{
    /// <summary>
    /// PanelLogin.xaml 的交互逻辑
    /// </summary>
    public partial class PanelLogin : UserControl
    {
        private readonly PanelLoginViewModel _vm;

        public PanelLogin()
        {
            InitializeComponent();
            // The DataContext must be set by InitializeComponent. If it is null, _vm stays null
            // and password changes are ignored. If it holds another type, this cast throws.
            _vm = (PanelLoginViewModel)DataContext;
        }
        
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (_vm != null)
            {
                _vm.Password = PbPassword.Password;
            }
        }
    }
}
