/*
 * Runs the login panel. It binds the username, password, remember-me and auto-login fields. After
 * subscribing to the "LoginEvent" broadcast, it fills those fields from the static
 * LoginConfigParam settings, and the login or Enter command sends them to the login service. The
 * result arrives separately through the broadcast. On success, changed remember-me and auto-login
 * choices are written back to LoginConfigParam, the config is flagged as updated, and the content
 * region navigates to the main panel. On failure, an alert dialog is shown.
 */
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using TorviTro.Core.Constant;
using TorviTro.Views;
using TorviTro.Login.Common.Config;
using TorviTro.Login.Service;
using TorviTroCommon.Common.Common;
using TorviTroCommon.Common.Encryption;
using TorviTroCommon.Common.Utils;
using System.Threading.Tasks;

namespace TorviTro.Login.ViewModels
{
    public class PanelLoginViewModel : BindableBase
    {
        #region  
        private string _username;
        private string _password;
        private bool _rememberMe;
        private bool _autoLogin;
        private readonly IRegionManager _regionManager;
        private readonly ILoginService _loginService;

        private readonly IDialogService _dialogService;
        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        public bool RememberMe
        {
            get { return _rememberMe; }
            set { SetProperty(ref _rememberMe, value); }
        }

        public bool AutoLogin
        {
            get { return _autoLogin; }
            set { SetProperty(ref _autoLogin, value); }
        }

        private DelegateCommand _loginCommand;
        /// <summary>
        /// The command is created on first access and reused afterwards, so every binding shares
        /// one instance.
        /// </summary>
        public DelegateCommand LoginCommand =>
            _loginCommand ??= new DelegateCommand(OnLoginCommand);

        private DelegateCommand _enterKeyCommand;
        /// <summary>
        /// The Enter key follows exactly the same path as the login button.
        /// </summary>
        public DelegateCommand EnterKeyCommand =>
            _enterKeyCommand ??= new DelegateCommand(OnEnterKeyCommand);

        public PanelLoginViewModel(IRegionManager regionManager, ILoginService loginService, IDialogService dialogService)
        {
            _regionManager = regionManager;
            _loginService = loginService;
            _dialogService = dialogService;
            Register();
        }
        #endregion

        /// <summary>
        /// The constructor calls this without awaiting it, so the fields are filled about 400 ms
        /// after construction, once both delays have passed.
        /// </summary>
        private async void Register()
        {
            await Task.Delay(200);
            // The existing "LoginEvent" broadcast is uninstalled before OnLoginEvent is registered
            // under that name.
            Broadcast.UninstallBroadcast("LoginEvent");
            Broadcast.RegisterBroadcast<bool>("LoginEvent", OnLoginEvent);
            await Task.Delay(200);
            // An empty saved password gives an empty field and skips decryption, because the
            // stored value is the encrypted text.
            Username = string.IsNullOrEmpty(LoginConfigParam.SavedUsername) ? "" : LoginConfigParam.SavedUsername;
            Password = string.IsNullOrEmpty(LoginConfigParam.SavedPassword) ? "" : EncryptionUtil.Decrypt(LoginConfigParam.SavedPassword, "<ENCRYPTION_KEY>");
            RememberMe = LoginConfigParam.RememberMe;
            AutoLogin = LoginConfigParam.AutoLogin;
            // 判断参数有效性
            await StartCheck();
            await Task.Delay(100);
            // Auto-login reuses the command path, so blank saved credentials still produce the
            // empty-field alert.
            if (AutoLogin) OnLoginCommand();
        }

        private async Task StartCheck()
        {
            if (!CheckConfigParam.IsValidEnable)
            {
                return;
            }

            // The dialog's bool result is discarded; the only purpose is to wait for the dialog to
            // close.
            await Dialog.Show(new CheckDialog(), "").GetResultAsync<bool>();
        }

        private void DoCheckRememberMe()
        {
            // Saved credentials change when the remember-me choice changes, or when it stays on and
            // the user logged in with another name or password.
            if (RememberMe == LoginConfigParam.RememberMe && (!RememberMe || Username == LoginConfigParam.SavedUsername
                && !string.IsNullOrEmpty(LoginConfigParam.SavedPassword) && Password == EncryptionUtil.Decrypt(LoginConfigParam.SavedPassword, "<ENCRYPTION_KEY>")))
            {
                return;
            }

            LoginConfigParam.RememberMe = RememberMe;
            if (RememberMe)
            {
                LoginConfigParam.SavedUsername = Username;
                LoginConfigParam.SavedPassword = EncryptionUtil.Encrypt(Password, "<ENCRYPTION_KEY>");
            }
            else
            {
                // Turning remember-me off clears both saved credentials instead of leaving the old
                // ones in place.
                LoginConfigParam.SavedUsername = "";
                LoginConfigParam.SavedPassword = "";
            }

            LoginConfigParam.IsConfigUpdate = true;
        }
        private void DoCheckAutoLogin()
        {
            if (AutoLogin == LoginConfigParam.AutoLogin)
            {
                return;
            }
            // A changed auto-login choice is not stored while either field is blank or whitespace,
            // so the saved flag stays as it was.
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password))
            {
                return;
            }
            LoginConfigParam.AutoLogin = AutoLogin;
            LoginConfigParam.IsConfigUpdate = true;
        }

        #region 响应广播
        public void OnLoginEvent(bool success)
        {
            // The handler is marshalled onto the UI thread because it changes the view through
            // navigation and dialogs.
            Execute.OnUiThread(() =>
            {
                if (success)
                {
                    DoCheckRememberMe();
                    DoCheckAutoLogin();
                    NavigationParameters parameters = new NavigationParameters
                    {
                        { "Username", Username }
                    };
                    // The main panel receives the username through the "Username" navigation
                    // parameter.
                    _regionManager.RequestNavigate(RegionNames.ContentRegion, "PanelMain", parameters);
                }
                else
                {
                    var msg = "登陆失败";
                    // The alert text and the button count are passed as a query-style string,
                    // "msg=...&btn=1".
                    _dialogService.ShowDialog("AlertDialog", new DialogParameters("msg=" + msg + "&btn=1"), _ => { });
                }
            }, false);
        }
        #endregion

        #region 命令
        private void OnLoginCommand()
        {
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
            {
                var msg = "用户名和密码不能为空";
                _dialogService.ShowDialog("AlertDialog", new DialogParameters("msg=" + msg + "&btn=1"), _ => { });
                return;
            }
            // A true return exits quietly and leaves navigation to OnLoginEvent. A false return
            // shows the failure alert immediately.
            if (_loginService.Login(Username, Password))
            {
                return;
            }
            var failedMsg = "登陆失败, 请检查用户名密码是否正确";
            _dialogService.ShowDialog("AlertDialog", new DialogParameters("msg=" + failedMsg + "&btn=1"), _ => { });
        }
        private void OnEnterKeyCommand()
        {
            OnLoginCommand();
        }
        #endregion
    }
}
