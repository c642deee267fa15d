/*
 * Server-side pipeline handler that forwards each accepted connection's lifecycle events to the
 * NetServerManager that built its pipeline. Each override passes context.Channel to the matching
 * manager method. It logs any exception that call throws under its own method name, so the error
 * is not passed further along the pipeline. Reads end here: ChannelRead releases the message once
 * the manager has handled it. ExceptionCaught closes the connection after the manager has logged
 * the error.
 */
using System;
using System.Reflection;
using DotNetty.Common.Utilities;
using DotNetty.Transport.Channels;
using TorviTroCommon.Common.Log;

namespace WelleDex.Services.NetServer
{
    public class NetServerHandler : ChannelHandlerAdapter
    {
        /// <summary>
        /// Every connection gets its own handler, and all of them share the one manager that its
        /// child initializer passes in.
        /// </summary>
        private readonly NetServerManager _server;
        public NetServerHandler(NetServerManager server)
        {
            _server = server;
        }

        public override void ChannelActive(IChannelHandlerContext context)
        {
            try
            {
                var connection = context.Channel;
                _server.OnChannelActive(connection);
            }
            catch (Exception exception)
            {
                var method = MethodBase.GetCurrentMethod().Name;
                var info = "Catch an exception : " + exception.Message;
                Logger.LogError(method, info);
            }
        }

        public override void ChannelInactive(IChannelHandlerContext context)
        {
            try
            {
                var connection = context.Channel;
                _server.OnChannelInactive(connection);
            }
            catch (Exception exception)
            {
                var method = MethodBase.GetCurrentMethod().Name;
                var info = "Catch an exception : " + exception.Message;
                Logger.LogError(method, info);
            }
        }

        public override void ChannelRead(IChannelHandlerContext context, object message)
        {
            try
            {
                var connection = context.Channel;
                // The manager copies the bytes into its own array before it returns, so releasing
                // the buffer in finally does not affect the data given to event subscribers.
                _server.OnChannelMessage(connection, message);
            }
            catch (Exception exception)
            {
                var method = MethodBase.GetCurrentMethod().Name;
                var info = "Catch an exception : " + exception.Message;
                Logger.LogError(method, info);
            }
            finally
            {
                // The message is not passed on, so it is released here.
                ReferenceCountUtil.Release(message);
            }
        }

        public override void ChannelReadComplete(IChannelHandlerContext context)
        {
            try
            {
                var connection = context.Channel;
                _server.OnChannelReadCompleted(connection);
            }
            catch (Exception exception)
            {
                var method = MethodBase.GetCurrentMethod().Name;
                var info = "Catch an exception : " + exception.Message;
                Logger.LogError(method, info);
            }
        }

        public override void ExceptionCaught(IChannelHandlerContext context, Exception exception)
        {
            try
            {
                var connection = context.Channel;
                _server.OnChannelException(connection, exception);
                // Reached only if the manager call returned. The close is started, not awaited,
                // and it leads to ChannelInactive, which removes the connection from the manager's
                // table.
                context.CloseAsync();
            }
            catch (Exception e)
            {
                var method = MethodBase.GetCurrentMethod().Name;
                var info = "Catch an exception : " + e.Message;
                Logger.LogError(method, info);
            }
        }
    }
}
