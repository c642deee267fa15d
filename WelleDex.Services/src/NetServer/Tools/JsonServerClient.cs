/*
 * Represents one accepted server connection as a NetChannel, holding the DotNetty channel and the
 * remote address and port read when the object is created. SendByteContent and SendJsonContent
 * ignore empty input. They log and return when the channel is no longer active; otherwise they
 * hand the data to a CommitResponse overload. CommitResponse wraps the bytes in a buffer, writes
 * and flushes them through the channel's pipeline, and can then close the channel. Send failures
 * are logged, not thrown.
 */
using System;
using System.Net;
using System.Text;
using DotNetty.Buffers;
using DotNetty.Transport.Channels;
using TorviTroCommon.Common.Log;
using WelleDex.Common.Net;

namespace WelleDex.Services.NetServer.Tools
{
    /// <summary>
    /// One accepted connection on the server side. ClientIp and ClientPort hold the remote endpoint
    /// of that connection.
    /// </summary>
    public class JsonServerClient : NetChannel
    {
        #region Data
        private readonly IChannel _channel;
        public string ClientIp { get; }
        public int ClientPort { get; }
        /// <summary>
        /// A display label: one of two fixed strings, chosen by IsConnected each time it is read.
        /// </summary>
        public string IsConnect => IsConnected() ? "已连接" : "断开";
        #endregion

        #region Func

        public JsonServerClient(IChannel channel)
        {
            _channel = channel;
            try
            {
                var remoteAddress = (IPEndPoint)channel.RemoteAddress;
                // An IPv4-mapped IPv6 remote address is turned into plain dotted IPv4 form for
                // ClientIp.
                var ipAddress = remoteAddress.Address.MapToIPv4();
                ClientIp = ipAddress.ToString();
                ClientPort = remoteAddress.Port;
            }
            catch (Exception)
            {
                // Any failure reading the endpoint, such as a null or non-IP remote address,
                // leaves these placeholder values.
                ClientIp = "0.0.0.0";
                ClientPort = 0;
            }
        }

        public override void Create()
        {
            
        }

        public override void Init()
        {
           
        }

        public override bool IsConnected()
        {
            return _channel!=null &&_channel.Active;
        }

        public override void ShutDown()
        {
            if (!IsConnected()) return;
            // The close is started, not awaited. The entry is removed from the manager's table
            // once the channel goes inactive.
            _channel.CloseAsync();
        }

        /// <summary>
        /// 发送请求Byte数组。
        /// </summary>
        public override void SendByteContent(byte[] content)
        {
            if (content == null || content.Length == 0) return;

            if (!IsConnected())
            {
                Logger.LogError("JsonServerClient.SendByteContent", "Socket is not connect, SendRequest error");
                return;
            }
            try
            {
                // CommitResponse is async void and returns at its first await, so this catch sees
                // only errors raised before then; later write errors are logged inside
                // CommitResponse.
                CommitResponse(content, false);
            }
            catch (Exception exception)
            {
                Logger.LogError("JsonServerClient.SendJsonContent", "SCK发送请求时捕获异常:" + exception.Message);
            }
        }

        /// <summary>
        /// 发送请求Json字符串。
        /// </summary>
        public override void SendJsonContent(string content)
        {
            if (content == null || content.Length <= 0) return;

            if (!IsConnected())
            {
                Logger.LogError("JsonServerClient.SendJsonContent", "Socket is not connect, SendRequest error");
                return;
            }
            try
            {
                CommitResponse(content, false);
            }
            catch (Exception exception)
            {
                Logger.LogError("JsonServerClient.SendJsonContent", "SCK发送请求时捕获异常:" + exception.Message);
            }
        }
        #region  Send Once

        public async void CommitResponse(string content, bool needClose)
        {
            var contentBuffer = Encoding.UTF8.GetBytes(content);
            try
            {
                if (_channel != null)
                {
                    // The array is wrapped rather than copied. If the pipeline has framing, the
                    // prepender adds the length header on the way out.
                    var sendBuffer = Unpooled.WrappedBuffer(contentBuffer);
                    await _channel.WriteAndFlushAsync(sendBuffer);
                    // The close waits for the write to finish, so the data is flushed before the
                    // connection closes.
                    if (needClose)
                    {
                        await _channel.CloseAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                const string method = "NetServerManager.CommitResponse";
                var info = "Send Error : " + ex.Message;
                Logger.LogInfo(method, info);
            }
        }

        public async void CommitResponse(byte[] content, bool needClose)
        {
            try
            {
                if (_channel != null && content != null)
                {
                    var sendBuffer = Unpooled.WrappedBuffer(content);
                    await _channel.WriteAndFlushAsync(sendBuffer);
                    if (needClose)
                    {
                        await _channel.CloseAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                const string method = "NetServerManager.CommitResponse";
                var info = "Send Error : " + ex.Message;
                Logger.LogInfo(method, info);
            }
        }
        #endregion

        public override void SetAutoConnect(bool flag)
        {
        }
        #endregion
    }
}
