/*
 * Wraps one NetServerManager so callers can start a framed TCP server, reach its connections and
 * subscribe to its events. The constructor makes the manager and queues its start at once. Event
 * handlers added afterwards therefore miss anything raised before they were attached. ShutDown
 * closes every tracked connection and then the listener, but only while the listener is bound.
 */
using System;
using System.Collections.Generic;
using WelleDex.Common.Net;
using WelleDex.Services.NetServer.Eargs;

namespace WelleDex.Services.NetServer.Tools
{
    /// <summary>
    /// 以Json协议TCP长连接方式通讯的Server
    /// </summary>
    public class JsonContentServer
    {
        #region Server Data
        public int ServerPort => _serverPort;

        private readonly int _headerSize;
        private readonly int _serverPort;

        /// <summary>
        /// Each Init call replaces this, so subscriptions and connections on the previous manager
        /// can no longer be reached through this object.
        /// </summary>
        private NetServerManager _netServer; //服务端实例
        #endregion

        #region Public
        public JsonContentServer(int port, int headerSize)
        {
            _serverPort = port;
            _headerSize = headerSize;
            Init();
            Create();
        }

        public Dictionary<string, NetChannel> GetClients()
        {
            // Returns the manager's live table, not a copy, keyed by the channel's long id; null
            // only when there is no manager.
            return _netServer?.Channels;
        }
        /// <summary>
        /// 连接到服务端
        /// </summary>
        public void Create()
        {
            if (IsConnected()) { return; } //已连接的不需要连接
            _netServer?.CreateServer(_serverPort, _headerSize); //连接到服务端
        }

        /// <summary>
        /// 初始化服务端
        /// </summary>
        public void Init()
        {
            _netServer = new NetServerManager();
        }

        /// <summary>
        /// 检查连接状态
        /// </summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            return _netServer != null && _netServer.IsConnected();
        }

        /// <summary>
        /// 关闭服务端
        /// </summary>
        public void ShutDown()
        {
            // While the bind is still pending, IsConnected is false, and this returns without
            // closing anything.
            if (!IsConnected()) return;
            if (_netServer == null) return;
            foreach (var client in _netServer.Channels.Values)
            {
                client.ShutDown();
            }
            _netServer.ShutDown();
        }

        public void AddRecvEvent(EventHandler<EargsChannelRecv> handler)
        {
            if (_netServer == null || handler == null) return;
            _netServer.ChannelRecvEvent += handler;
        }

        public void AddActiveEvent(EventHandler<EargsChannelActive> handler)
        {
            if (_netServer == null || handler == null) return;
            _netServer.ChannelActiveEvent += handler;
        }
        public void AddInActiveEvent(EventHandler<EargsChannelInActive> handler)
        {
            if (_netServer == null || handler == null) return;
            _netServer.ChannelInActiveEvent += handler;
        }
        #endregion
    }
}
