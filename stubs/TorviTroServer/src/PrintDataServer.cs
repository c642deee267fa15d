// Part of the TorviTroServer stand-in: the print data server. BaseDao posts a JSON object to
// /<route>/<method>; every answer is R {code, message, data} (HTTP 200), code 200 on success. Rows come from
// one JSON file per route and are kept in memory only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorviTroServer
{
    public class PrintDataServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Table> _tables = new Dictionary<string, Table>();

        public string Prefix { get; }

        private class Table
        {
            public readonly List<JObject> Rows = new List<JObject>();
            // every column seen in the file or in added rows, so a condition on an unknown column is an error
            public readonly HashSet<string> Fields = new HashSet<string>();
            public long NextId = 1;
        }

        private class Fault : Exception
        {
            public readonly int Code;

            public Fault(int code, string message) : base(message)
            {
                Code = code;
            }
        }

        public PrintDataServer(string host, int port)
        {
            Prefix = "http://" + host + ":" + port + "/";
            _listener.Prefixes.Add(Prefix);
        }

        /// <summary>
        /// JSON without turning date-like strings into dates.
        /// </summary>
        public static JToken Parse(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            {
                return JToken.ReadFrom(reader);
            }
        }

        public void AddRoute(string route, string file)
        {
            var table = new Table();
            foreach (var row in (JArray)Parse(File.ReadAllText(file)))
            {
                Add(table, (JObject)row);
            }
            _tables[route] = table;
        }

        public void Start()
        {
            _listener.Start();
            // One thread serves the requests in turn, so the tables need no lock
            new Thread(() =>
            {
                while (true)
                {
                    Serve(_listener.GetContext());
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            var cut = path.LastIndexOf('/');
            var route = cut > 0 ? path.Substring(0, cut) : path;
            var method = path.Substring(cut + 1);
            var r = new JObject { ["code"] = 200, ["message"] = "success", ["data"] = null };
            try
            {
                if (!_tables.TryGetValue(route, out var table))
                {
                    throw new Fault(404, "路由不存在: " + path);
                }
                if (context.Request.HttpMethod != "POST")
                {
                    throw new Fault(405, "只接受 POST 请求");
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var param = string.IsNullOrWhiteSpace(body) ? new JObject() : Parse(body) as JObject;
                if (param == null)
                {
                    throw new Fault(400, "请求体应为 JSON 对象");
                }
                r["data"] = Call(table, method, param);
            }
            catch (Fault fault)
            {
                r["code"] = fault.Code;
                r["message"] = fault.Message;
            }
            catch (JsonException ex)
            {
                r["code"] = 400;
                r["message"] = "JSON 格式错误: " + ex.Message;
            }
            Console.WriteLine(context.Request.HttpMethod + " " + path + " -> " + r["code"]);
            var bytes = Encoding.UTF8.GetBytes(r.ToString(Formatting.None));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static JToken Call(Table table, string method, JObject param)
        {
            switch (method)
            {
                case "page":
                    var current = Int(param, "current", 1);
                    var size = Int(param, "size", 25);
                    if (current < 1 || size < 1)
                    {
                        throw new Fault(400, "current 和 size 应大于 0");
                    }
                    var rows = Filter(table, param);
                    return new JObject
                    {
                        ["current"] = current,
                        ["size"] = size,
                        ["total"] = rows.Count,
                        ["page"] = (rows.Count + size - 1) / size,
                        ["records"] = new JArray(rows.Skip((current - 1) * size).Take(size).Select(row => row.DeepClone()))
                    };
                case "list":
                    return new JArray(Filter(table, param).Select(row => row.DeepClone()));
                case "delete":
                    var ids = Ids(param);
                    return table.Rows.RemoveAll(row => ids.Contains(row["id"].ToString()));
                case "update":
                    var id = Ids(param).First();
                    var target = table.Rows.FirstOrDefault(row => row["id"].ToString() == id);
                    if (target == null)
                    {
                        return 0;
                    }
                    foreach (var p in param.Properties().Where(p => p.Name != "id"))
                    {
                        target[p.Name] = p.Value.DeepClone();
                        table.Fields.Add(p.Name);
                    }
                    return 1;
                case "add":
                    return Add(table, param);
                case "batchAdd":
                    var list = param.Properties().Select(p => p.Value).OfType<JArray>().FirstOrDefault();
                    if (list == null || list.Any(row => !(row is JObject)))
                    {
                        throw new Fault(400, "batchAdd 需要一个行数组");
                    }
                    foreach (var row in list)
                    {
                        Add(table, (JObject)row);
                    }
                    return true;
                case "truncate":
                    table.Rows.Clear();
                    return true;
                default:
                    throw new Fault(404, "不支持的方法: " + method);
            }
        }

        /// <summary>
        /// Adds a copy of the row; a missing id is the next one, a missing createTime is now.
        /// </summary>
        private static long Add(Table table, JObject source)
        {
            var row = (JObject)source.DeepClone();
            var text = row["id"]?.ToString();
            if (string.IsNullOrEmpty(text))
            {
                row["id"] = table.NextId;
            }
            else if (!long.TryParse(text, out _) || table.Rows.Any(r => r["id"].ToString() == text))
            {
                throw new Fault(400, "id 无效或已存在: " + text);
            }
            var id = long.Parse(row["id"].ToString());
            table.NextId = Math.Max(table.NextId, id + 1);
            if (string.IsNullOrEmpty(row["createTime"]?.ToString()))
            {
                row["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            table.Rows.Add(row);
            table.Fields.UnionWith(row.Properties().Select(p => p.Name));
            return id;
        }

        private static List<string> Ids(JObject param)
        {
            var id = param["id"];
            if (id == null || string.IsNullOrEmpty(id.ToString()))
            {
                throw new Fault(400, "缺少 id");
            }
            return id is JArray array ? array.Select(t => t.ToString()).ToList() : new List<string> { id.ToString() };
        }

        private static int Int(JObject param, string key, int value)
        {
            var token = param[key];
            if (token == null || token.Type == JTokenType.Null)
            {
                return value;
            }
            if (!int.TryParse(token.ToString(), out value))
            {
                throw new Fault(400, key + " 应为整数");
            }
            return value;
        }

        /// <summary>
        /// Rows holding the keywords in any column and meeting every condition.
        /// </summary>
        private static List<JObject> Filter(Table table, JObject param)
        {
            IEnumerable<JObject> rows = table.Rows;
            var keywords = param["keywords"]?.ToString();
            if (!string.IsNullOrEmpty(keywords))
            {
                rows = rows.Where(row => row.Properties().Any(p => Has(p.Value, keywords)));
            }
            foreach (var condition in Conditions(param))
            {
                if (!table.Fields.Contains(condition.Key))
                {
                    throw new Fault(400, "未知字段: " + condition.Key);
                }
                var range = DateRange(condition.Value);
                rows = rows.Where(row => Match(row[condition.Key], condition.Value, range));
            }
            return rows.ToList();
        }

        /// <summary>
        /// The request's "conditions" map, each a ParamBean {value, type}; empty values set no condition.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, JToken>> Conditions(JObject param)
        {
            foreach (var p in (param["conditions"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                var value = (p.Value as JObject)?["value"];
                if (value == null || value.Type == JTokenType.Null || value.ToString().Length == 0)
                {
                    continue;
                }
                yield return new KeyValuePair<string, JToken>(p.Name, value);
            }
        }

        private static bool IsDateBean(JToken token)
        {
            return token is JObject o && (o.ContainsKey("beginDate") || o.ContainsKey("endDate"));
        }

        /// <summary>
        /// A DateBean {beginDate, endDate} as two bounds (either may be open); null for other conditions.
        /// </summary>
        private static DateTime?[] DateRange(JToken condition)
        {
            if (!IsDateBean(condition))
            {
                return null;
            }
            return new[] { Date(condition["beginDate"], true), Date(condition["endDate"], true) };
        }

        private static DateTime? Date(JToken token, bool strict)
        {
            var text = token?.ToString();
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                return date;
            }
            if (strict)
            {
                throw new Fault(400, "日期格式错误: " + text);
            }
            return null;
        }

        /// <summary>
        /// Date range: the cell's date within the bounds; text: the cell contains it.
        /// </summary>
        private static bool Match(JToken cell, JToken condition, DateTime?[] range)
        {
            if (range != null)
            {
                var date = Date(cell, false);
                return date != null && (range[0] == null || date >= range[0]) && (range[1] == null || date <= range[1]);
            }
            return Has(cell, condition.ToString());
        }

        private static bool Has(JToken cell, string text)
        {
            return cell != null && cell.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
