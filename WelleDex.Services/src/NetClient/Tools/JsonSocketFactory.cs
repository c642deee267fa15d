/*
 * Keeps JSON socket clients by name, building each name's client once and passing the caller's ip,
 * port, reconnection and headerSize straight to its constructor; ShutDown reaches every client
 * made here.
 */
using System.Collections.Generic;

namespace WelleDex.Services.NetClient.Tools
{
    /// <summary>
    /// 按名字创建和查找Json客户端
    /// </summary>
    public class JsonSocketFactory
    {
        /// <summary>
        /// Names are compared case-sensitively, so "A" and "a" get separate clients.
        /// </summary>
        private readonly Dictionary<string, JsonSocketClient> _clients = new Dictionary<string, JsonSocketClient>();

        /// <summary>
        /// A name already in use returns the existing client unchanged.
        /// </summary>
        public JsonSocketClient CreateClient(string name, string ip, int port, bool reconnection, int headerSize)
        {
            if (_clients.ContainsKey(name))
            {
                return _clients[name];
            }
            var client = new JsonSocketClient(ip, port, reconnection, headerSize);
            _clients[name] = client;
            client.Create();
            return client;
        }

        /// <summary>
        /// Null for an unknown name.
        /// </summary>
        public JsonSocketClient GetClient(string name)
        {
            return _clients.TryGetValue(name, out var client) ? client : null;
        }

        /// <summary>
        /// Clients stay in the dictionary afterwards, so GetClient and CreateClient still return
        /// the shut-down instances.
        /// </summary>
        public void ShutDown()
        {
            foreach (var client in _clients.Values)
            {
                client.ShutDown();
            }
        }
    }
}
