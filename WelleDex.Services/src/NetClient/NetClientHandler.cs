/*
 * Relays the client channel's DotNetty lifecycle events to a NetClientManager. Each override takes
 * the channel from the context, passes it to the matching manager method, and logs any exception
 * that method throws under the override's own name, so the error stops here. When the manager is
 * null, every override returns without doing anything except ChannelRead, which still releases the
 * message. ExceptionCaught also closes the channel after the manager has been told.
 */
using System;
using System.Reflection;
using DotNetty.Buffers;
using DotNetty.Common.Utilities;
using DotNetty.Transport.Channels;
using TorviTroCommon.Common.Log;

namespace WelleDex.Services.NetClient
{
    internal class NetClientHandler : ChannelHandlerAdapter
    {
        /// <summary>
        /// May be null; every override then returns before it touches the context.
        /// </summary>
        private readonly NetClientManager _manager;
        public NetClientHandler(NetClientManager manager)
        {
            _manager = manager;
        }

        public override void ChannelActive(IChannelHandlerContext context)
        {
            try
            {
                if (_manager == null) return;
                var connection = context.Channel;
                _manager.OnChannelActive(connection);
            }
            catch (Exception exception)
            {
                // GetCurrentMethod gives this override's own name, e.g. "ChannelActive", so the
                // log shows which callback failed.
                var method = MethodBase.GetCurrentMethod().Name;
                var info = "Catch an exception : " + exception.Message;
                Logger.LogError(method, info);
            }
        }

        public override void ChannelInactive(IChannelHandlerContext context)
        {
            try
            {
                if (_manager == null) return;
                var connection = context.Channel;
                _manager.OnChannelInactive(connection);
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
                // The finally block still runs after this early return, so a message is released
                // even when there is no manager.
                if (_manager == null) return;
                var connection = context.Channel;
                _manager.OnChannelMessage(connection, message);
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
                if (_manager == null) return;
                var connection = context.Channel;
                _manager.OnChannelReadCompleted(connection);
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
                if (_manager == null) return;
                var connection = context.Channel;
                _manager.OnChannelException(connection, exception);
                // Reached only if the manager call returned without throwing. The close is started
                // but not awaited, so this method returns before the channel is closed.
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
