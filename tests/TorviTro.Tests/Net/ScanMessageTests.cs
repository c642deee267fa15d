/*
 * Checks how ScanServerMsgHandler turns server messages into program state. A Login reply becomes
 * a LoginEvent broadcast carrying its Result. Weight and Volume messages become the latest values
 * read through the ServicesTool Watch calls. Each test connects the program's client to a local
 * server on a free port and shuts both down in finally.
 */
using System.Text;
using Newtonsoft.Json.Linq;
using TorviTro.Net.Tcp;
using TorviTro.Scan.Common.Config;
using TorviTro.Scan.Common.Message;
using TorviTroCommon.Common.Utils;
using WelleDex.Services.NetServer.Tools;
using Xunit;

namespace TorviTro.Tests.Net
{
    [Collection("Net")]
    public class ScanMessageTests
    {
        /// <summary>
        /// Starts a scan server on 127.0.0.1 and joins the client as the program does: the client
        /// of NetClientUtil.ClientName with ScanServerMsgHandler on its receive event.
        /// </summary>
        private static JsonContentServer StartScanServer(string serverName)
        {
            var port = NetTestUtil.FreePort();
            var server = NetServerUtil.Instance.Create(serverName, port, 4);
            Assert.True(NetTestUtil.WaitFor(() => NetServerUtil.Instance.IsConnected(serverName)));
            NetClientUtil.Instance.Create(NetClientUtil.ClientName, "127.0.0.1", port, true, 4);
            NetClientUtil.Instance.GetJsonFactory().GetClient(NetClientUtil.ClientName).AddRecvEvent(ScanServerMsgHandler.JsonClientHandler);
            Assert.True(NetTestUtil.WaitFor(() => NetClientUtil.Instance.IsConnected() && server.GetClients().Count == 1));
            return server;
        }

        [Theory]
        [InlineData("123", true)]
        [InlineData("bad", false)]
        public void LoginAnswerArrivesAsLoginEvent(string password, bool expected)
        {
            bool? result = null;
            // Clears any LoginEvent handler left in the shared registry, so that only this test's
            // handler records the result.
            Broadcast.UninstallBroadcast("LoginEvent");
            Broadcast.RegisterBroadcast<bool>("LoginEvent", flag => result = flag);
            try
            {
                var server = StartScanServer("scanLogin");
                // The server answers Result true only for admin with password 123, so the bad
                // password case receives false.
                server.AddRecvEvent((s, e) =>
                {
                    var request = JObject.Parse(Encoding.UTF8.GetString(e.Content));
                    var ok = (string)request["ServiceName"] == "Login" && (string)request["Username"] == "admin" && (string)request["Password"] == "123";
                    NetServerUtil.Instance.SendMsgToClients("scanLogin", "{\"ServiceName\":\"Login\",\"Result\":" + (ok ? "true" : "false") + "}");
                });
                ScanServerMsgSender.SendLoginRequest("admin", password);
                // result stays null until the LoginEvent broadcast arrives through the client's
                // receive handler.
                Assert.True(NetTestUtil.WaitFor(() => result.HasValue));
                Assert.Equal(expected, result);
            }
            finally
            {
                Broadcast.UninstallBroadcast("LoginEvent");
                NetClientUtil.Instance.ShutDown();
                NetServerUtil.Instance.ShutDown("scanLogin");
            }
        }

        [Fact]
        public void WeightAndVolumeAreSeenThroughWatch()
        {
            try
            {
                StartScanServer("scanData");
                NetServerUtil.Instance.SendMsgToClients("scanData", "{\"ServiceName\":\"Weight\",\"Weight\":\"1000.00\"}");
                NetServerUtil.Instance.SendMsgToClients("scanData", "{\"ServiceName\":\"Volume\",\"Length\":\"10.1\",\"Width\":\"9.9\",\"Height\":\"10\"}");
                NetServerUtil.Instance.SendMsgToClients("scanData", "{\"ServiceName\":\"Weight\",\"Weight\":\"998.50\"}");
                // Two weights are sent, and waiting for 998.50 shows that Watch gives the later
                // one; the volume check only waits until some volume has arrived.
                Assert.True(NetTestUtil.WaitFor(() => ServicesTool.WeightService.Watch() == "998.50" && ServicesTool.BarcodeService.Watch() != null));
                var volume = ServicesTool.BarcodeService.Watch();
                // Volume fields stay the strings that were sent, such as 10 without a decimal
                // point.
                Assert.Equal(new[] { "10.1", "9.9", "10" }, new[] { volume.Length, volume.Width, volume.Height });
            }
            finally
            {
                NetClientUtil.Instance.ShutDown();
                NetServerUtil.Instance.ShutDown("scanData");
            }
        }
    }
}
