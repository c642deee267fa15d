/*
 * Two lazily created singletons wrap socket helpers. NetClientUtil keeps one client factory and
 * routes connection checks and sends to a named client in it. NetServerUtil keeps servers keyed by
 * name and broadcasts to all clients of one server. Calls made before a client factory exists, or
 * with a name that has no server, return false or do nothing.
 */
using WelleDex.Common.Net;
using WelleDex.Services.NetClient.Tools;
using WelleDex.Services.NetServer.Tools;

namespace TorviTro.Net.Tcp
{
    public class NetClientUtil
    {
        /// <summary>
        /// Name used by the parameterless IsConnected and by SendMsgToClients, so it must match the
        /// name given to Create for those calls to reach that client.
        /// </summary>
        public static string ClientName = "Client1";

        private static NetClientUtil _instance;
        private JsonSocketFactory _factory;

        public static NetClientUtil Instance
        {
            // Built on first read with no lock, so two threads reading at once can each build an
            // instance.
            get { return _instance ?? (_instance = new NetClientUtil()); }
        }


        /// <summary>
        /// Each call replaces the stored factory, so lookups by name only see clients made by the
        /// most recent call. The clients of the factory it replaces are shut down.
        /// </summary>
        public JsonSocketFactory Create(string name, string ip, int port, bool reconnection, int len)
        {
            _factory?.ShutDown();
            _factory = new JsonSocketFactory();
            _factory.CreateClient(name, ip, port, reconnection, len);
            return _factory;
        }

        public void ShutDown()
        {
            _factory?.ShutDown();
        }

        public JsonSocketFactory GetJsonFactory()
        {
            return _factory;
        }

        public bool IsConnected()
        {
            return IsConnected(ClientName);
        }

        public bool IsConnected(string name)
        {
            // False covers both "Create never called" and "no client of that name", so it doesn't
            // show whether the client exists.
            var client = _factory?.GetClient(name);
            if (client == null)
            {
                return false;
            }
            return client.IsConnected();
        }

        /// <summary>
        /// Reaches only the one client named by ClientName in the current factory.
        /// </summary>
        public void SendMsgToClients(string msg)
        {
            SendMsgToClient(ClientName, msg);
        }

        public void SendMsgToClient(string name, string msg)
        {
            if (_factory != null)
            {
                var client = _factory.GetClient(name);
                // With no factory or an unknown name the message is dropped silently.
                client?.SendJsonContent(msg);
            }
        }
    }

    public class NetServerUtil
    {
        private static NetServerUtil _instance;
        private readonly System.Collections.Generic.Dictionary<string, JsonContentServer> _servers = new System.Collections.Generic.Dictionary<string, JsonContentServer>();

        public static NetServerUtil Instance
        {
            get { return _instance ?? (_instance = new NetServerUtil()); }
        }


        public JsonContentServer Create(string name, int port, int headSize)
        {

            // A repeated name returns the stored server and ignores port and headSize; Create("a",
            // 9000, 4) then Create("a", 9001, 8) returns the 9000 server.
            if (_servers.ContainsKey(name))
            {
                return _servers[name];
            }
            var server = new JsonContentServer(port, headSize);
            _servers[name] = server;
            return server;
        }


        public bool IsConnected(string name)
        {
            return _servers.ContainsKey(name) && _servers[name].IsConnected();
        }

        public void ShutDown(string name)
        {
            if (_servers.ContainsKey(name))
            {
                _servers[name].ShutDown();
                // Removing the entry lets a later Create with this name build a fresh server.
                _servers.Remove(name);
            }
        }

        public void SendMsgToClients(string name, string msg)
        {
            if (!_servers.ContainsKey(name))
            {
                return;
            }
            var clients = _servers[name].GetClients();
            if (clients == null)
            {
                return;
            }
            // Sends the same msg to each channel in the server's client dictionary.
            foreach (var channel in clients.Values)
            {
                channel.SendJsonContent(msg);
            }
        }
    }
}
