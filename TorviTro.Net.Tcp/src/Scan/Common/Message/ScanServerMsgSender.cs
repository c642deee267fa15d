/*
 * Builds a compact single-line JSON login message and sends it through the shared NetClientUtil
 * client. The reply arrives later through the receive handler, not as a return value.
 */
using Newtonsoft.Json.Linq;
using TorviTro.Net.Tcp;

namespace TorviTro.Scan.Common.Message
{
    /// <summary>
    /// 向扫描服务端发送请求
    /// </summary>
    public class ScanServerMsgSender
    {
        /// <summary>
        /// 登录请求，应答由ScanServerMsgHandler处理
        /// </summary>
        public static void SendLoginRequest(string username, string password)
        {
            var json = new JObject
            {
                { "ServiceName", "Login" },
                { "Username", username },
                { "Password", password }
            };
            NetClientUtil.Instance.SendMsgToClients(json.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
