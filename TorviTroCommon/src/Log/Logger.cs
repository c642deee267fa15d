/*
 * Formats log lines with a millisecond timestamp, the level and the method name. Each line is
 * written to Trace and also raised as OnLogMessageEvent on the caller's thread. All the static
 * helpers go through one shared instance.
 */
using System;
using System.Diagnostics;
using TorviTroCommon.Common.Log.Eargs;

namespace TorviTroCommon.Common.Log
{
    /// <summary>
    /// 日志：写到Trace并通过OnLogMessageEvent发给界面
    /// </summary>
    public class Logger
    {
        public static Logger Instance { get; } = new Logger();

        public event EventHandler<EargsLogMessage> OnLogMessageEvent;

        public static void LogInfo(string method, string info)
        {
            Instance.Log("Info", method, info);
        }

        public static void LogDebug(string method, string info)
        {
            Instance.Log("Debug", method, info);
        }

        public static void LogError(string method, string info)
        {
            Instance.Log("Error", method, info);
        }

        private void Log(string level, string method, string info)
        {
            // For example, LogError("A.B", "x") produces "<timestamp> [Error] A.B : x".
            var message = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + method + " : " + info;
            Trace.WriteLine(message);
            // Subscribers run synchronously on whichever thread logged, which can be a background
            // task thread.
            OnLogMessageEvent?.Invoke(this, new EargsLogMessage { Key = level, Message = message });
        }
    }
}
