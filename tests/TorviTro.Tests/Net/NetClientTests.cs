/*
 * Exercises the length-framed JSON client and server singletons over loopback, together with the
 * JSON field helpers. Tests create named servers and clients on a free port and poll with WaitFor
 * until the connection state settles. Everything is shut down in finally blocks, so later tests in
 * the Net collection start with no connections left over.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DotNetty.Buffers;
using DotNetty.Transport.Channels.Embedded;
using Newtonsoft.Json.Linq;
using TorviTro.Net.Tcp;
using WelleDex.Services.NetClient.Tools;
using WelleDex.Services.NetServer;
using Xunit;

namespace TorviTro.Tests.Net
{
    internal static class NetTestUtil
    {
        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port; the code reads that port and
        /// stops listening so that the test's server can bind it.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Polls the condition every 20 ms until it holds and returns false once the timeout
        /// passes, so callers can assert on connection state that changes asynchronously.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(20);
            }
            return true;
        }
    }

    /// <summary>
    /// Tests in one xUnit collection never run in parallel; this class and ScanMessageTests share
    /// the NetClientUtil and NetServerUtil singletons and their client names.
    /// </summary>
    [Collection("Net")]
    public class NetClientTests
    {
        [Theory]
        [InlineData(2)]
        [InlineData(4)]
        public void JsonTravelsBothWaysWithFraming(int headerSize)
        {
            var port = NetTestUtil.FreePort();
            var serverName = "srv" + headerSize;
            var serverGot = new ConcurrentQueue<string>();
            var clientGot = new ConcurrentQueue<string>();
            var server = NetServerUtil.Instance.Create(serverName, port, headerSize);
            server.AddRecvEvent((s, e) => serverGot.Enqueue(Encoding.UTF8.GetString(e.Content)));
            try
            {
                Assert.True(NetTestUtil.WaitFor(() => NetServerUtil.Instance.IsConnected(serverName)));
                NetClientUtil.Instance.Create("c", "127.0.0.1", port, false, headerSize);
                NetClientUtil.Instance.GetJsonFactory().GetClient("c").AddRecvEvent((s, e) => clientGot.Enqueue(Encoding.UTF8.GetString(e.Content)));
                // Count == 1 confirms the server has registered the client, so the messages sent
                // next have a receiver on both sides.
                Assert.True(NetTestUtil.WaitFor(() => NetClientUtil.Instance.IsConnected("c") && server.GetClients().Count == 1));

                NetClientUtil.Instance.SendMsgToClient("c", "{\"ServiceName\":\"SystemInfo\",\"Name\":\"称重\"}");
                // Two frames sent back to back must arrive as two messages.
                NetServerUtil.Instance.SendMsgToClients(serverName, "{\"ServiceName\":\"Notify\",\"Message\":\"a\"}");
                NetServerUtil.Instance.SendMsgToClients(serverName, "{\"ServiceName\":\"Notify\",\"Message\":\"b\"}");

                Assert.True(NetTestUtil.WaitFor(() => serverGot.Count == 1 && clientGot.Count == 2));
                Assert.Equal("称重", JsonContentTools.Instance.GetElement("Name", JObject.Parse(serverGot.ToArray()[0])));
                Assert.Equal(new[] { "{\"ServiceName\":\"Notify\",\"Message\":\"a\"}", "{\"ServiceName\":\"Notify\",\"Message\":\"b\"}" }, clientGot.ToArray());
            }
            finally
            {
                NetClientUtil.Instance.ShutDown();
                NetServerUtil.Instance.ShutDown(serverName);
            }
        }

        [Fact]
        public void ShutDownDisconnectsAndStopsReconnecting()
        {
            var port = NetTestUtil.FreePort();
            NetServerUtil.Instance.Create("srvShut", port, 4);
            try
            {
                Assert.True(NetTestUtil.WaitFor(() => NetServerUtil.Instance.IsConnected("srvShut")));
                Assert.False(NetClientUtil.Instance.IsConnected("unknown"));
                // The client created under NetClientUtil.ClientName is the one that the
                // parameterless IsConnected reports on.
                NetClientUtil.Instance.Create(NetClientUtil.ClientName, "127.0.0.1", port, true, 4);
                Assert.True(NetTestUtil.WaitFor(() => NetClientUtil.Instance.IsConnected()));

                NetClientUtil.Instance.ShutDown();
                Assert.True(NetTestUtil.WaitFor(() => !NetClientUtil.Instance.IsConnected()));
                // A shut down client does not come back, although reconnection is on.
                Thread.Sleep(1500);
                Assert.False(NetClientUtil.Instance.IsConnected());
            }
            finally
            {
                NetClientUtil.Instance.ShutDown();
                NetServerUtil.Instance.ShutDown("srvShut");
            }
        }

        [Fact]
        public void ReconnectingClientConnectsOnceServerStartsAndAgainAfterItRestarts()
        {
            var port = NetTestUtil.FreePort();
            NetClientUtil.Instance.Create("c", "127.0.0.1", port, true, 4);
            try
            {
                // With no server on the port yet, the client is still disconnected after this
                // pause, and it connects later without being created again.
                Thread.Sleep(300);
                Assert.False(NetClientUtil.Instance.IsConnected("c"));
                var server = NetServerUtil.Instance.Create("srvLate", port, 4);
                Assert.True(NetTestUtil.WaitFor(() => NetClientUtil.Instance.IsConnected("c") && server.GetClients().Count == 1));

                NetServerUtil.Instance.ShutDown("srvLate");
                // Both sides must report the connection lost before the server is recreated under
                // the same name and port, which the client then finds by itself.
                Assert.True(NetTestUtil.WaitFor(() => !NetClientUtil.Instance.IsConnected("c") && !server.IsConnected()));
                NetServerUtil.Instance.Create("srvLate", port, 4);
                Assert.True(NetTestUtil.WaitFor(() => NetClientUtil.Instance.IsConnected("c")));
            }
            finally
            {
                NetClientUtil.Instance.ShutDown();
                NetServerUtil.Instance.ShutDown("srvLate");
            }
        }

        [Fact]
        public void ServerReleasesEveryMessageItReads()
        {
            // The embedded channel runs the handler without a socket. A reference count of 0 after
            // the write shows that the handler released the buffer it read, as DotNetty's
            // reference counting requires of the last reader.
            var buffer = Unpooled.CopiedBuffer(Encoding.UTF8.GetBytes("{\"ServiceName\":\"Login\"}"));
            var channel = new EmbeddedChannel(new NetServerHandler(new NetServerManager()));
            channel.WriteInbound(buffer);
            Assert.Equal(0, buffer.ReferenceCount);
        }

        [Fact]
        public void ContentToolsGiveTextOrNull()
        {
            // A number comes back as its text, and a JSON null or a missing key as null;
            // GetArrayElement gives null for a value that is not an array.
            var obj = JObject.Parse("{\"A\":1.5,\"B\":\"x\",\"C\":[1],\"D\":null}");
            Assert.Equal("1.5", JsonContentTools.Instance.GetElement("A", obj));
            Assert.Equal("x", JsonContentTools.Instance.GetElement("B", obj));
            Assert.Null(JsonContentTools.Instance.GetElement("Missing", obj));
            Assert.Null(JsonContentTools.Instance.GetElement("D", obj));
            Assert.Single(JsonContentTools.Instance.GetArrayElement("C", obj));
            Assert.Null(JsonContentTools.Instance.GetArrayElement("B", obj));
        }
    }
}
