/*
 * Raises a generic event through a null-conditional invoke, so an event with no subscribers does
 * nothing.
 */
using System;

namespace TorviTroCommon.Common
{
    /// <summary>
    /// 事件触发工具
    /// </summary>
    public static class EventHandlerTrigger
    {
        /// <summary>
        /// 在当前线程上依次调用事件的订阅者，订阅者抛出的异常交给调用方
        /// </summary>
        public static void TriggerEvent<T>(EventHandler<T> handler, object sender, T args)
        {
            handler?.Invoke(sender, args);
        }
    }
}
