/*
 * Adapts NetClientManager to the NetChannel contract. The constructor stores the endpoint, the
 * framing header size and the reconnect choice, then creates the manager through Init. Create
 * starts connecting unless a connection already exists. Sends are dropped when the content is
 * empty or the socket is disconnected. Received data reaches callers only through handlers added
 * with AddRecvEvent.
 */
using System;
using System.Text;
using TorviTroCommon.Common.Log;
using WelleDex.Common.Net;
using WelleDex.Services.NetServer.Eargs;

namespace WelleDex.Services.NetClient.Tools
{
    /// <summary>
    /// 以Json协议TCP长连接方式通讯的客户端
    /// </summary>
    public class JsonSocketClient : NetChannel
    {
        #region Data
        public string ServerIp { get; }
        public int ServerPort { get; }

        private readonly int _headerSize;
        private bool _autoConnect;
        private NetClientManager _netClient;
        #endregion

        #region Func

        public JsonSocketClient(string ip, int port, bool reconnection, int headerSize)
        {
            ServerIp = ip;
            ServerPort = port;
            _headerSize = headerSize;
            _autoConnect = reconnection;
            // Init runs here, so the manager exists before Create. Calling Init again makes a new
            // manager with no receive handlers.
            Init();
        }

        public override void Init()
        {
            _netClient = new NetClientManager { AutoConnect = _autoConnect };
        }

        /// <summary>
        /// 连接到服务端
        /// </summary>
        public override void Create()
        {
            // Connecting is asynchronous, so IsConnected can still be false right after this
            // returns.
            if (IsConnected()) { return; }
            _netClient?.CreateClient(ServerIp, ServerPort, _headerSize);
        }

        public override bool IsConnected()
        {
            return _netClient != null && _netClient.IsConnected();
        }

        public override void ShutDown()
        {
            _netClient?.ShutDown();
        }

        public override void SendByteContent(byte[] content)
        {
            // Null or empty content is ignored without a log entry, while a disconnected socket
            // logs an error; neither case throws.
            if (content == null || content.Length == 0) return;
            if (!IsConnected())
            {
                Logger.LogError("JsonSocketClient.SendByteContent", "Socket is not connect, SendRequest error");
                return;
            }
            _netClient.Send(content);
        }

        public override void SendJsonContent(string content)
        {
            if (content == null || content.Length <= 0) return;
            SendByteContent(Encoding.UTF8.GetBytes(content));
        }

        public override void SetAutoConnect(bool flag)
        {
            _autoConnect = flag;
            // The manager's flag is updated too, because the manager reads AutoConnect on each
            // disconnect and after each failed attempt.
            if (_netClient != null) _netClient.AutoConnect = flag;
        }

        public void AddRecvEvent(EventHandler<EargsChannelRecv> handler)
        {
            if (_netClient == null || handler == null) return;
            _netClient.ChannelRecvEvent += handler;
        }
        #endregion
    }
}
