/*
 * Passes the credentials to the scan server's static sender and returns true whenever that call
 * returns.
 */
using TorviTro.Scan.Common.Message;

namespace TorviTro.Login.Service.Impl
{
    public class LoginService : ILoginService
    {
        public bool Login(string username, string password)
        {
            ScanServerMsgSender.SendLoginRequest(username, password);

            return true;
        }
    }
}
