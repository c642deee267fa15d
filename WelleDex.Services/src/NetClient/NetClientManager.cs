/*
 * Runs one DotNetty TCP client. CreateClient builds a one-thread event loop and a pipeline, with
 * length-prefix framing if requested, then connects on a thread-pool thread. The public On*
 * handlers record the live channel, log, and raise the Recv, Active and InActive events; a
 * disconnect can schedule a reconnect. ShutDown sets _mClosed, the shared flag that stops connect
 * loops and reconnects. _mChannel is written by connect and callback code and read by Send and
 * IsConnected.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DotNetty.Buffers;
using DotNetty.Codecs;
using DotNetty.Transport.Bootstrapping;
using DotNetty.Transport.Channels;
using DotNetty.Transport.Channels.Sockets;
using TorviTroCommon.Common;
using TorviTroCommon.Common.Log;
using WelleDex.Services.NetServer.Eargs;

namespace WelleDex.Services.NetClient
{
    /// <summary>
    /// Owns one client channel and its event loop group, with the same framing as NetServerManager.
    /// </summary>
    public class NetClientManager
    {
        #region File Data
        /// <summary>
        /// 断线重连间隔(毫秒)
        /// </summary>
        public int ReconnectDelay { get; set; } = 1000;
        /// <summary>
        /// This is read on every disconnect and after every failed attempt, so changing it affects
        /// the next reconnect.
        /// </summary>
        public bool AutoConnect { get; set; }

        private IEventLoopGroup _mGroup;
        private Bootstrap _mBootstrap;
        /// <summary>
        /// Both DoConnect and OnChannelActive set this. Readers copy it to a local first, because
        /// another thread may replace it.
        /// </summary>
        private IChannel _mChannel;
        /// <summary>
        /// It is volatile because ShutDown sets it on the caller's thread while pool threads read
        /// it in their loops.
        /// </summary>
        private volatile bool _mClosed;
        private string _serverIp;
        private int _serverPort;
        #endregion

        #region Event

        public event EventHandler<EargsChannelRecv> ChannelRecvEvent;
        public event EventHandler<EargsChannelActive> ChannelActiveEvent;
        public event EventHandler<EargsChannelInActive> ChannelInActiveEvent;

        #endregion

        public bool IsConnected()
        {
            // Copying to a local makes the null check and the Active read apply to the same
            // channel.
            var channel = _mChannel;
            return channel != null && channel.Active;
        }

        #region 多线程启动客户端

        public void CreateClient(string ip, int port, int headerSize)
        {
            // A port below 1 is ignored: no group is created and nothing connects.
            if (port < 1) return;
            _serverIp = ip;
            _serverPort = port;
            _mClosed = false;
            // One event loop thread serves this single channel.
            _mGroup = new MultithreadEventLoopGroup(1);
            _mBootstrap = new Bootstrap();
            _mBootstrap.Group(_mGroup);
            _mBootstrap.Channel<TcpSocketChannel>();
            // Turning Nagle off sends small messages without waiting to batch them.
            _mBootstrap.Option(ChannelOption.TcpNodelay, true);
            _mBootstrap.Handler(new ActionChannelInitializer<IChannel>(channel =>
            {
                IChannelPipeline pipeline = channel.Pipeline;
                // Only 2 and 4 turn on framing, as on the server side.
                if (headerSize == 2 || headerSize == 4)
                {
                    // Each outgoing buffer gets its length written in front of it in headerSize
                    // bytes. With any other header size, data flows as a raw stream with no
                    // message boundaries.
                    pipeline.AddLast("framing-enc", new LengthFieldPrepender(headerSize));
                    // The decoder allows frames of up to 65535 bytes, with the length field at
                    // offset 0 and headerSize bytes long, no adjustment, and the header stripped.
                    // With headerSize 2, the bytes 00 05 followed by five bytes arrive as one
                    // five-byte message.
                    pipeline.AddLast("framing-dec", new LengthFieldBasedFrameDecoder(65535, 0, headerSize, 0, headerSize));
                }
                pipeline.AddLast("frame-client-handler", new NetClientHandler(this));
            }));
            // The connect runs on a thread-pool thread, so this returns before it is done.
            ThreadPool.QueueUserWorkItem(DoConnect);
        }

        public void ShutDown()
        {
            // The flag is set before the work is queued, so a connect loop or reconnect that is
            // running stops at its next check.
            _mClosed = true;
            ThreadPool.QueueUserWorkItem(DoShutDown);
        }

        /// <summary>
        /// This is async void, so callers cannot await it or see failures; errors are logged here.
        /// If no channel is set yet, content is dropped silently.
        /// </summary>
        public async void Send(byte[] content)
        {
            try
            {
                var channel = _mChannel;
                if (channel == null) return;
                await channel.WriteAndFlushAsync(Unpooled.WrappedBuffer(content));
            }
            catch (Exception ex)
            {
                Logger.LogInfo("NetClientManager.Send", "Send Error : " + ex.Message);
            }
        }

        #endregion

        #region Handle

        public void OnChannelActive(IChannel channel)
        {
            // The channel is stored here as well as in DoConnect, so IsConnected and Send see it
            // whichever runs first.
            _mChannel = channel;
            Logger.LogInfo("NetClientManager.OnChannelActive", "Channel-[" + channel.Id.AsShortText() + "] Connected.");
            var args = new EargsChannelActive
            {
                Message = "Channel-" + channel.Id.AsLongText() + "active",
                ConnectionChannel = channel
            };
            if (ChannelActiveEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(ChannelActiveEvent, this, args);
            }
        }

        public void OnChannelInactive(IChannel channel)
        {
            Logger.LogInfo("NetClientManager.OnChannelInactive", "Channel-[" + channel.Id.AsShortText() + "] Disconnected.");
            var args = new EargsChannelInActive
            {
                Message = "Channel-" + channel.Id.AsLongText() + "inactive",
                ConnectionChannel = channel
            };
            if (ChannelInActiveEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(ChannelInActiveEvent, this, args);
            }
            // 断线后按需重连，先等一个间隔
            if (AutoConnect && !_mClosed)
            {
                // The delay is passed as the work-item state, and DoConnect waits it out before
                // its first attempt. The initial connect passes no state and starts at once.
                ThreadPool.QueueUserWorkItem(DoConnect, ReconnectDelay);
            }
        }

        public void OnChannelMessage(IChannel channel, object message)
        {
            // Only IByteBuffer messages are handled; anything else is dropped.
            if (!(message is IByteBuffer buffer)) return;
            var array = new byte[buffer.ReadableBytes];
            // GetBytes at ReaderIndex copies the readable bytes without moving the reader index.
            buffer.GetBytes(buffer.ReaderIndex, array);
            var channelId = channel.Id.AsShortText();
            // The log decodes the payload as UTF-8 whatever it contains.
            Logger.LogInfo("NetClientManager.OnChannelMessage", "Channel-[" + channelId + "] Read Bytes-[" + Encoding.UTF8.GetString(array) + "]");
            var args = new EargsChannelRecv
            {
                Message = "Channel-" + channelId + "receive message",
                Content = array,
                ConnectionChannel = channel
            };
            if (ChannelRecvEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(ChannelRecvEvent, this, args);
            }
        }

        public void OnChannelReadCompleted(IChannel channel)
        {}

        public void OnChannelException(IChannel channel, Exception exception)
        {
            Logger.LogDebug("OnChannelException", "Catch an exception : " + exception.Message);
        }

        #endregion

        #region do Call

        /// <summary>
        /// 连接服务端，失败时若开启重连则每隔ReconnectDelay重试，直到连上或被关闭
        /// </summary>
        private async void DoConnect(object state)
        {
            if (state is int delay)
            {
                await Task.Delay(delay);
            }
            while (!_mClosed)
            {
                try
                {
                    var channel = await _mBootstrap.ConnectAsync(_serverIp, _serverPort);
                    _mChannel = channel;
                    // ShutDown may have run while ConnectAsync was pending, when DoShutDown found
                    // no channel to close. Closing here keeps that late connection from staying
                    // open.
                    if (_mClosed)
                    {
                        await channel.CloseAsync();
                    }
                    return;
                }
                catch (Exception exception)
                {
                    Logger.LogError("NetClientManager.DoConnect", "Connect [" + _serverIp + ":" + _serverPort + "] failed : " + exception.Message);
                }
                // AutoConnect is checked after each failure, so turning it off stops retrying. The
                // delay between tries is ReconnectDelay in milliseconds.
                if (!AutoConnect) return;
                await Task.Delay(ReconnectDelay);
            }
        }

        /// <summary>
        /// Closes the current channel, then shuts the event loop group down in finally, even if
        /// closing threw. The group waits for a 100 ms quiet period and gives up after 1 second.
        /// </summary>
        private async void DoShutDown(object state)
        {
            try
            {
                var channel = _mChannel;
                if (channel != null)
                {
                    await channel.CloseAsync();
                }
            }
            catch (Exception exception)
            {
                Logger.LogError("", "Catch an Exception : " + exception.Message);
            }
            finally
            {
                if (_mGroup != null)
                {
                    await _mGroup.ShutdownGracefullyAsync(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1));
                }
            }
        }

        #endregion
    }
}
