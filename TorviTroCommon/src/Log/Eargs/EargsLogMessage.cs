/*
 * Event data that carries one formatted log line together with its level name.
 */
using System;

namespace TorviTroCommon.Common.Log.Eargs
{
    /// <summary>
    /// 日志消息事件参数：Key为日志级别名(Info/Debug/Error)，Message为日志内容
    /// </summary>
    public class EargsLogMessage : EventArgs
    {
        public string Key { get; set; }
        public string Message { get; set; }
    }
}
