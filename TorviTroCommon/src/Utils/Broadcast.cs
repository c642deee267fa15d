/*
 * Keeps a static, lock-guarded map from broadcast name to a list of handlers. Each handler is
 * wrapped as an untyped (argument, callback) delegate, so plain handlers and callback handlers
 * share one list. A push looks up the name, copies the list under the lock, then calls each
 * handler in registration order on the pushing thread, outside the lock. The wrappers cast the
 * argument and callback back to the registered types, so a push whose types do not match a handler
 * throws at that handler.
 */
using System;
using System.Collections.Generic;

namespace TorviTroCommon.Common.Utils
{
    /// <summary>
    /// 按名称注册和推送的进程内广播
    /// </summary>
    public static class Broadcast
    {
        // 名称 -> 处理器(参数, 回调)
        private static readonly Dictionary<string, List<Action<object, object>>> Handlers =
            new Dictionary<string, List<Action<object, object>>>();

        /// <summary>
        /// 注册广播处理器，同一名称可注册多个
        /// </summary>
        public static void RegisterBroadcast<T>(string name, Action<T> action)
        {
            Add(name, (arg, callback) => action((T) arg));
        }

        /// <summary>
        /// 注册带回调的广播处理器：处理器收到参数和一个回调，通过回调应答推送方
        /// </summary>
        public static void RegisterBroadcast<T, TR>(string name, Action<T, Action<TR>> action)
        {
            Add(name, (arg, callback) => action((T) arg, (Action<TR>) callback));
        }

        /// <summary>
        /// 推送广播，在当前线程上调用该名称下的所有处理器
        /// </summary>
        public static void PushBroadcast(string name, object arg)
        {
            Push(name, arg, null);
        }

        /// <summary>
        /// 推送带回调的广播，处理器通过callback应答
        /// </summary>
        public static void PushBroadcast<T, TR>(string name, T arg, Action<TR> callback)
        {
            Push(name, arg, callback);
        }

        /// <summary>
        /// 移除该名称下的所有处理器
        /// </summary>
        public static void UninstallBroadcast(string name)
        {
            lock (Handlers)
            {
                Handlers.Remove(name);
            }
        }

        private static void Add(string name, Action<object, object> handler)
        {
            lock (Handlers)
            {
                if (!Handlers.TryGetValue(name, out var list))
                {
                    list = new List<Action<object, object>>();
                    Handlers[name] = list;
                }
                list.Add(handler);
            }
        }

        private static void Push(string name, object arg, object callback)
        {
            Action<object, object>[] handlers;
            lock (Handlers)
            {
                // A name with no registered handlers is ignored without error.
                if (!Handlers.TryGetValue(name, out var list)) return;
                // Working on a copy lets handlers register or uninstall broadcasts during a push
                // without changing the list being iterated, and without holding the lock while
                // they run.
                handlers = list.ToArray();
            }
            foreach (var handler in handlers)
            {
                // An exception from one handler skips the remaining handlers and propagates to the
                // pusher.
                handler(arg, callback);
            }
        }
    }
}
