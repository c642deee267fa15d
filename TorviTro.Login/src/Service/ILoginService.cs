namespace TorviTro.Login.Service
{
    /// <summary>
    /// LoginModule registers this as a single instance shared by every caller.
    /// </summary>
    public interface ILoginService
    {
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>true or false</returns>
        bool Login(string username, string password);
    }
}
