/*
 * Runs a DotNetty TCP server and keeps a table of its live connections. CreateServer queues
 * StartServer on the thread pool, which binds the port using a one-thread acceptor group and a
 * worker group. Each accepted connection gets a pipeline ending in a NetServerHandler, which calls
 * back into OnChannelActive, OnChannelMessage, OnChannelInactive and OnChannelException. Active
 * connections are added to the table as JsonServerClient objects keyed by the channel's long id
 * and removed when they go inactive; adding, removing and receiving each raise an event. ShutDown
 * likewise queues the closing of the listening channel and both groups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DotNetty.Buffers;
using DotNetty.Codecs;
using DotNetty.Handlers.Logging;
using DotNetty.Transport.Bootstrapping;
using DotNetty.Transport.Channels;
using DotNetty.Transport.Channels.Sockets;
using TorviTroCommon.Common;
using TorviTroCommon.Common.Log;
using WelleDex.Common.Net;
using WelleDex.Services.NetServer.Eargs;
using WelleDex.Services.NetServer.Tools;

namespace WelleDex.Services.NetServer
{
    public class NetServerManager
    {
        #region File Data
        /// <summary>
        /// Keyed by the channel's long id text. OnChannelActive and OnChannelInactive lock this
        /// dictionary while they change it, and Channels hands out this same instance.
        /// </summary>
        private readonly Dictionary<string, NetChannel> _clientsDict = new Dictionary<string, NetChannel>();
        public Dictionary<string, NetChannel> Channels => _clientsDict;

        /// <summary>
        /// Set by RunServerAsync: the boss group accepts connections on one thread, and the workers
        /// run each connection's pipeline. CloseServer shuts both down.
        /// </summary>
        private IEventLoopGroup _mBossGroup;
        private IEventLoopGroup _mWorkerGroup;
        /// <summary>
        /// The listening channel returned by the bind; null before a bind succeeds and after
        /// CloseServer.
        /// </summary>
        private IChannel _mBoundChannel;
        private int _bindPort;
        public string ServerAddress { get; set; }
        public int ServerPort { get; set; }
        #endregion

        #region Event

        public event EventHandler<EargsChannelRecv> ChannelRecvEvent;
        public event EventHandler<EargsChannelActive> ChannelActiveEvent;
        public event EventHandler<EargsChannelInActive> ChannelInActiveEvent;

        #endregion

        /// <summary>
        /// True only while the listening socket is bound and active; it says nothing about whether
        /// any client is connected.
        /// </summary>
        public bool IsConnected()
        {
            return (_mBoundChannel != null && _mBoundChannel.Active);
        }

        #region 多线程启动服务端

        /// <summary>
        /// Returns at once. A port below 1 is ignored with no log. Otherwise the bind happens later
        /// on a pool thread, so IsConnected can still be false right after this returns. A
        /// headerSize of 2 or 4 adds length framing; any other value leaves reads unframed.
        /// </summary>
        public void CreateServer(int port, int headerSize)
        {
            if (port < 1) return;
            _bindPort = port;
            ServerPort = port;

            ThreadPool.QueueUserWorkItem(StartServer, headerSize);
        }

        public void ShutDown()
        {
            // Returns before the server is closed; the close runs on a pool thread.
            ThreadPool.QueueUserWorkItem(DoShutDown);
        }
       
        #endregion

        #region  Handle

        /// <summary>
        /// Active - 当连接到达时候其中的状态转变到活跃
        /// </summary>
        /// <param name="channel"></param>
        public void OnChannelActive(IChannel channel)
        {
            // The long id is the table key; the short id is used only in log text.
            var channelId = channel.Id.AsLongText();
            var connection = new JsonServerClient(channel);
            // An entry left under the same id is replaced, so the Add below cannot throw on a
            // duplicate key. Clients connect on several worker threads, so the table is locked.
            lock (_clientsDict)
            {
                if (_clientsDict.ContainsKey(channelId))
                {
                    _clientsDict.Remove(channelId);
                }
                _clientsDict.Add(channelId, connection);
            }
            var method = "NetServerManager.OnChannelActive";
            var info = channel.Id.AsShortText();
            Logger.LogInfo(method, "Channel-[" + info + "] Connected.");
            var args = new EargsChannelActive
            {
                Message = "Channel-" + channelId+"active",
                ConnectionChannel = channel
            };
            // Raised after the table already holds the new entry, so a subscriber can find the
            // connection in Channels.
            DoTriggerChannelActiveEvent(args);
        }

        /// <summary>
        /// Active Not Running - 当连接被关闭后的状态
        /// </summary>
        /// <param name="channel"></param>
        public void OnChannelInactive(IChannel channel)
        {
            var channelId = channel.Id.AsLongText();
            lock (_clientsDict)
            {
                // Remove leaves the table unchanged for an id that is not present.
                _clientsDict.Remove(channelId);
            }
            var method = "NetServerManager.OnChannelInactive";
            var info = channel.Id.AsShortText();
            Logger.LogInfo(method, "Channel-[" + info + "] Disconnected.");
            var args = new EargsChannelInActive
            {
                Message = "Channel-" + channelId+"inactive",
                ConnectionChannel = channel
            };
            DoTriggerChannelInActiveEvent(args);
        }

        public void OnChannelMessage(IChannel channel, object message)
        {
            var channelId = channel.Id.AsShortText();
            // Anything other than a byte buffer is dropped without an event. With framing on, each
            // buffer is one frame whose length header has already been stripped.
            if (!(message is IByteBuffer buffer)) return;

            var size = buffer.ReadableBytes;
            // The bytes are copied into a new array because the handler releases the buffer after
            // this returns, and Content has to outlive it.
            var array = new byte[size];
            buffer.GetBytes(0,array); //Read byte data(UTF8)
            // The payload is decoded as UTF-8 only for the log line; subscribers get the raw
            // bytes.
            var recvStr = Encoding.UTF8.GetString(array);
            var method = "NetServerManager.OnChannelMessage";
            Logger.LogInfo(method, "Channel-[" + channelId + "] Read Bytes-[" + recvStr + "]");
           
            var args = new EargsChannelRecv
            {
                Message = "Channel-" + channelId + "receive message",
                Content = array,
                ConnectionChannel = channel
            };
            DoTriggerChannelRecvEvent(args);
        }

        /// <summary>
        /// 通道读取完后处理事件
        /// </summary>
        /// <param name="channel"></param>
        public void OnChannelReadCompleted(IChannel channel)
        {}

        public void OnChannelException(IChannel channel, Exception exception)
        {
            // Only logs, at debug level; NetServerHandler closes the channel after this returns.
            const string method = "OnChannelException";
            var info = "Catch an exception : " + exception.Message;
            Logger.LogDebug(method, info);
        }

        #endregion

        #region do Call

        /// <summary>
        /// 工作线程执行停止任务
        /// </summary>
        /// <param name="state"></param>
        private async void DoShutDown(object state)
        {
            await CloseServer();
        }

        /// <summary>
        /// 线程池工作线程任务
        /// </summary>
        /// <param name="dataObj"></param>
        private async void StartServer(object dataObj)
        {
            // Stays zero, which means no framing, if the queued state is not a boxed int.
            var headerSize = 0;
            if (dataObj is int size)
            {
                headerSize = size;
            }
            await RunServerAsync(headerSize);
            const string method = "NetServerManager.StartServer";
            var info = "Start Frame Serve Bind To [" + _bindPort + "] Successed";
            Logger.LogInfo(method, info);
        }

        #endregion

        #region Run Server

        private async Task CloseServer()
        {
            try
            {
                // Stops new connections from being accepted. Connections already accepted live on
                // the worker group, which the finally block shuts down.
                if (_mBoundChannel != null) await _mBoundChannel.CloseAsync();
                _mBoundChannel = null;
            }
            catch (Exception exception)
            {
                Logger.LogError("", "Catch an Exception : " + exception.Message);
            }
            finally
            {
                // Both groups shut down at the same time, each with a 100 ms quiet period and a 1
                // s timeout. There are none when no server was started.
                if (_mBossGroup != null)
                {
                    await Task.WhenAll(
                        _mBossGroup.ShutdownGracefullyAsync(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1)),
                        _mWorkerGroup.ShutdownGracefullyAsync(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1)));
                }
            }
        }


        private async Task RunServerAsync(int headerSize)
        {
            //启动服务端接受线程
            _mBossGroup = new MultithreadEventLoopGroup(1);
            //启动工作线程
            _mWorkerGroup = new MultithreadEventLoopGroup();

            // The groups are created before the try, so its catch can always shut them down. Each
            // call replaces these fields with new groups.
            try
            {
                //启动服务端
                var bootstrap = new ServerBootstrap();
                //绑定线程组
                bootstrap.Group(_mBossGroup, _mWorkerGroup);

                //开启socket
                bootstrap.Channel<TcpServerSocketChannel>();
                //绑定socket参数
                bootstrap.Option(ChannelOption.SoBacklog, 100);
                //监听通道日志处理器
                bootstrap.Handler(new LoggingHandler("SRV-LSTN"));

                //为accept处理绑定Channel初始化器
                bootstrap.ChildHandler(new ActionChannelInitializer<IChannel>(channel =>
                {
                    // Runs once for each accepted connection. Handlers are added in order, so
                    // inbound bytes pass the logger, then the frame decoder, then
                    // NetServerHandler, and outbound writes pass back through the prepender and
                    // the logger.
                    IChannelPipeline pipeline = channel.Pipeline;
                    
                    //连接通道日志处理器
                    pipeline.AddLast(new LoggingHandler("SRV-CONN"));

                    // Example with headerSize 2: an outgoing 5-byte payload is sent as 00 05
                    // followed by the payload. The decoder reads the 2-byte length, waits for 5
                    // body bytes and passes on only the body, because it strips the 2 header
                    // bytes. Frames longer than 65535 bytes, header included, are rejected by the
                    // decoder.
                    if (headerSize == 2 || headerSize == 4)
                    {
                        //加进去后发送消息前会自动添加头，参数指定了头的类型
                        pipeline.AddLast("framing-enc", new LengthFieldPrepender(headerSize));
                        //接收数据时会解析头部的参数决定数据长度
                        pipeline.AddLast("framing-dec", new LengthFieldBasedFrameDecoder(65535, 0, headerSize, 0, headerSize));
                    }
                    

                    //自定义的接收处理器
                    pipeline.AddLast("frame-server-handler", new NetServerHandler(this));
                }));

                // The channel is kept so IsConnected and CloseServer can use it; it stays null if
                // binding throws.
                _mBoundChannel =  await bootstrap.BindAsync(_bindPort);
            }
            catch (Exception exception)
            {
                Logger.LogError("", "Catch an Exception : " + exception.Message);
                // The groups made for a failed bind are shut down.
                await Task.WhenAll(
                    _mBossGroup.ShutdownGracefullyAsync(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1)),
                    _mWorkerGroup.ShutdownGracefullyAsync(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1)));
            }
        }
        #endregion

        #region DoCallbacks
        /// <summary>
        /// Each raise checks for subscribers first and passes this manager as the sender.
        /// </summary>
        private void DoTriggerChannelRecvEvent(EargsChannelRecv args)
        {
            if (ChannelRecvEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(ChannelRecvEvent,this,args);
            }
        }

        private void DoTriggerChannelActiveEvent(EargsChannelActive args)
        {
            if (ChannelActiveEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(ChannelActiveEvent, this,args);
            }
        }
        private void DoTriggerChannelInActiveEvent(EargsChannelInActive args)
        {
            if (ChannelInActiveEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(ChannelInActiveEvent, this, args);
            }
        }
        #endregion
    }
}
