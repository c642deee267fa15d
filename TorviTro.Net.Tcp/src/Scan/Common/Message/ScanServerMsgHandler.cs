/*
 * Decodes each received packet as UTF-8 JSON and routes it by its ServiceName. Login results are
 * rebroadcast as a LoginEvent, and weight and volume values replace the latest ones held in
 * ServicesTool's stores. Other service names are ignored. Any parse or lookup error is logged and
 * swallowed, so one bad packet does not break the receive event.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using TorviTro.Scan.Common.Bean;
using TorviTro.Scan.Common.Config;
using TorviTroCommon.Common.Log;
using TorviTroCommon.Common.Utils;
using WelleDex.Services.NetClient.Tools;
using WelleDex.Services.NetServer.Eargs;

namespace TorviTro.Scan.Common.Message
{
    /// <summary>
    /// 处理扫描服务端的消息，启动时加到NetClientUtil客户端的接收事件上
    /// </summary>
    public class ScanServerMsgHandler
    {
        public static void JsonClientHandler(object sender, EargsChannelRecv e)
        {
            try
            {
                // JObject.Parse throws on anything but a complete JSON object, which lands in the
                // catch below.
                JObject jsonObj = JObject.Parse(Encoding.UTF8.GetString(e.Content));
                var tools = JsonContentTools.Instance;
                // 其他消息(如SystemInfo, Notify)由别的处理器处理
                switch (tools.GetElement("ServiceName", jsonObj))
                {
                    case "Login":
                        Broadcast.PushBroadcast("LoginEvent", jsonObj.Value<bool>("Result"));
                        break;
                    case "Weight":
                        ServicesTool.WeightService.Update(tools.GetElement("Weight", jsonObj));
                        break;
                    case "Volume":
                        // A fresh BeanBarcode is built for each message, so a reader holding the
                        // previous reading never sees it half overwritten.
                        ServicesTool.BarcodeService.Update(new BeanBarcode
                        {
                            Length = tools.GetElement("Length", jsonObj),
                            Width = tools.GetElement("Width", jsonObj),
                            Height = tools.GetElement("Height", jsonObj)
                        });
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ScanServerMsgHandler.JsonClientHandler", "解析Json数据出错：" + ex.Message);
            }
        }
    }
}
