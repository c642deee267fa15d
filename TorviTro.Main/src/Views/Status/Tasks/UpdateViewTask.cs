/*
 * Sends SystemInfo and PrintStatus requests every three seconds while the client is connected. It
 * runs on whichever thread calls Run, until CancelTask cancels the shared token.
 */
using System.Threading;
using TorviTro.Net.Tcp;
using TorviTroCommon.Common.Threads;

namespace TorviTro.Main.Views.Status.Tasks
{
    /// <summary>
    /// 每隔几秒向节点查询系统信息和打印机状态，直到取消；应答由 MonitorViewControl 处理
    /// </summary>
    public class UpdateViewTask : IServiceTask
    {
        private const int IntervalMs = 3000;

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();

        public string TaskName => "UpdateViewTask";

        public void Run()
        {
            while (!_cancel.IsCancellationRequested)
            {
                // 未连接时跳过本轮，客户端自动重连后继续查询
                if (NetClientUtil.Instance.IsConnected())
                {
                    NetClientUtil.Instance.SendMsgToClients("{\"ServiceName\":\"SystemInfo\"}");
                    NetClientUtil.Instance.SendMsgToClients("{\"ServiceName\":\"PrintStatus\"}");
                }

                // Waiting on the token's handle, rather than sleeping, lets CancelTask end the
                // wait at once instead of after up to 3000 ms.
                _cancel.Token.WaitHandle.WaitOne(IntervalMs);
            }
        }

        public void CancelTask()
        {
            _cancel.Cancel();
        }
    }
}
