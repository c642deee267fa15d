/*
 * Marshals actions onto the UI thread, using the synchronization context and thread id captured
 * once by InitializeWithContext. OnUiThread then posts the action, sends it, or runs it inline.
 */
using System;
using System.Threading;

namespace TorviTroCommon.Common.Common
{
    /// <summary>
    /// 在UI线程上执行操作
    /// </summary>
    public static class Execute
    {
        private static SynchronizationContext _context;
        private static int _uiThreadId;

        /// <summary>
        /// 在UI线程启动时调用，记住当前线程的同步上下文
        /// </summary>
        public static void InitializeWithContext()
        {
            // This is null when captured on a thread that has no context. In that case every later
            // OnUiThread call runs inline.
            _context = SynchronizationContext.Current;
            _uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// 在UI线程上执行：isAsync为true时排队后立即返回，为false时等待执行完（已在UI线程上则直接执行）；
        /// 没有UI线程上下文时（如测试中）直接执行
        /// </summary>
        public static void OnUiThread(Action action, bool isAsync = true)
        {
            // Runs inline when there is no context, or when the call is synchronous and already on
            // the UI thread. An asynchronous call made from the UI thread still posts, so the
            // action runs later rather than immediately.
            if (_context == null || (!isAsync && Thread.CurrentThread.ManagedThreadId == _uiThreadId))
            {
                action();
            }
            else if (isAsync)
            {
                _context.Post(state => action(), null);
            }
            else
            {
                _context.Send(state => action(), null);
            }
        }
    }
}
