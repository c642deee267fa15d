/*
 * Holds the login settings as static properties, so the whole process shares one copy and no
 * instance is ever created. Each property passes straight through to its backing field, with no
 * checks or change notification.
 */
namespace TorviTro.Login.Common.Config
{
    /// <summary>
    /// 登录配置参数类
    /// </summary>
    public class LoginConfigParam
    {
        // 用于标识配置是否已更新
        public static bool IsConfigUpdate { get; set; }
        
        /// <summary>
        /// The saved strings start as null and the flags start as false until something assigns
        /// them.
        /// </summary>
        private static string _savedUsername;
        public static string SavedUsername
        {
            get => _savedUsername;
            set => _savedUsername = value;
        }

        private static string _savedPassword;
        public static string SavedPassword
        {
            get => _savedPassword;
            set => _savedPassword = value;
        }

        private static bool _rememberMe;
        public static bool RememberMe
        {
            get => _rememberMe;
            set => _rememberMe = value;
        }

        private static bool _autoLogin;
        public static bool AutoLogin
        {
            get => _autoLogin;
            set => _autoLogin = value;
        }
    }
}
