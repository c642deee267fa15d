// Stand-in for the servers TorviTro talks to and that can't be had here: the scan server (login, weight and
// volume readings), the print node (system information, printer status, notices) and the print data server
// (print tasks, configs and logs over HTTP). The TCP side speaks JSON in 4-byte length frames through the
// project's own NetServerUtil; the HTTP side is in PrintDataServer. Start it before TorviTro.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorviTro.Net.Tcp;
using WelleDex.Services.NetServer.Eargs;
using WelleDex.Services.NetServer.Tools;

namespace TorviTroServer
{
    public class Program
    {
        private const string ServerName = "TorviTroServer";
        private const string Usage = "usage: TorviTroServer [--tcp-port 9000] [--http-host 127.0.0.1] [--http-port 8080]"
                                     + " [--data <dir>] [--users f] [--printers f] [--task f] [--config f] [--log f]";

        private static readonly string[] Keys = { "tcp-port", "http-host", "http-port", "data", "users", "printers", "task", "config", "log" };

        private static JsonContentServer _server;
        private static string _users;
        private static string _printers;

        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (var i = 0; i < args.Length; i += 2)
            {
                var key = args[i].TrimStart('-');
                if (!Keys.Contains(key) || i + 1 >= args.Length)
                {
                    Console.Error.WriteLine(Usage);
                    return 1;
                }
                options[key] = args[i + 1];
            }

            string Opt(string key, string value) => options.TryGetValue(key, out var v) ? v : value;
            // 数据文件默认在程序目录的 data 下，每个文件也可单独指定
            var dataDir = Opt("data", Path.Combine(AppContext.BaseDirectory, "data"));
            string DataFile(string key) => Opt(key, Path.Combine(dataDir, key + ".json"));
            _users = DataFile("users");
            _printers = DataFile("printers");
            var tcpPort = int.Parse(Opt("tcp-port", "9000"));

            var http = new PrintDataServer(Opt("http-host", "127.0.0.1"), int.Parse(Opt("http-port", "8080")));
            http.AddRoute("/print/task", DataFile("task"));
            http.AddRoute("/print/config", DataFile("config"));
            http.AddRoute("/print/log", DataFile("log"));
            http.Start();

            _server = NetServerUtil.Instance.Create(ServerName, tcpPort, 4);
            _server.AddRecvEvent(OnReceive);
            // The bind runs on a pool thread; wait for it so a taken port is reported here
            for (var i = 0; i < 50 && !_server.IsConnected(); i++)
            {
                Thread.Sleep(100);
            }
            if (!_server.IsConnected())
            {
                Console.Error.WriteLine("TCP port " + tcpPort + " could not be bound");
                return 1;
            }
            Console.WriteLine("TCP JSON server on port " + tcpPort + ", HTTP print data server on " + http.Prefix);
            Console.WriteLine("commands: notify <text> | weight <value> | volume <length> <width> <height>");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                DoCommand(line.Trim());
            }
            // Without a console (stdin closed) it keeps serving until stopped
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void DoCommand(string line)
        {
            if (line.Length == 0) return;
            var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var rest = line.Substring(parts[0].Length).Trim();
            JObject msg;
            switch (parts[0])
            {
                case "notify" when rest.Length > 0:
                    msg = new JObject { ["ServiceName"] = "Notify", ["Message"] = rest };
                    break;
                case "weight" when parts.Length == 2 && IsNumber(parts[1]):
                    msg = new JObject { ["ServiceName"] = "Weight", ["Weight"] = parts[1] };
                    break;
                case "volume" when parts.Length == 4 && parts.Skip(1).All(IsNumber):
                    msg = new JObject { ["ServiceName"] = "Volume", ["Length"] = parts[1], ["Width"] = parts[2], ["Height"] = parts[3] };
                    break;
                default:
                    Console.WriteLine("commands: notify <text> | weight <value> | volume <length> <width> <height>");
                    return;
            }
            NetServerUtil.Instance.SendMsgToClients(ServerName, msg.ToString(Formatting.None));
            Console.WriteLine("sent to " + _server.GetClients().Count + " client(s): " + msg.ToString(Formatting.None));
        }

        private static bool IsNumber(string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// Answers Login, SystemInfo and PrintStatus to the client that asked.
        /// </summary>
        private static void OnReceive(object sender, EargsChannelRecv e)
        {
            try
            {
                var request = (JObject)PrintDataServer.Parse(Encoding.UTF8.GetString(e.Content));
                var service = (string)request["ServiceName"];
                JObject answer;
                switch (service)
                {
                    case "Login":
                        var users = (JArray)PrintDataServer.Parse(File.ReadAllText(_users));
                        var ok = users.Any(u => (string)u["Username"] == (string)request["Username"]
                                                && (string)u["Password"] == (string)request["Password"]);
                        answer = new JObject { ["ServiceName"] = "Login", ["Result"] = ok };
                        Console.WriteLine("login " + request["Username"] + ": " + ok);
                        break;
                    case "SystemInfo":
                        answer = MachineInfo.Read();
                        break;
                    case "PrintStatus":
                        answer = new JObject { ["ServiceName"] = "PrintStatus", ["Printers"] = PrintDataServer.Parse(File.ReadAllText(_printers)) };
                        break;
                    default:
                        Console.WriteLine("unknown message: " + service);
                        return;
                }
                var clients = _server.GetClients();
                var id = e.ConnectionChannel.Id.AsLongText();
                if (clients.TryGetValue(id, out var client))
                {
                    client.SendJsonContent(answer.ToString(Formatting.None));
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("message failed: " + ex.Message);
            }
        }
    }
}
