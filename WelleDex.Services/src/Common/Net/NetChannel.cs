/*
 * Abstract contract for one long-lived JSON connection, covering setup, connecting, closing,
 * sending bytes or text, and automatic reconnection. JsonSocketClient is the implementation shown
 * here.
 */
namespace WelleDex.Common.Net
{
    /// <summary>
    /// 一条Json长连接的公共操作，服务端的JsonServerClient和客户端的JsonSocketClient都继承它
    /// </summary>
    public abstract class NetChannel
    {
        public abstract void Init();

        public abstract void Create();

        public abstract bool IsConnected();

        public abstract void ShutDown();

        public abstract void SendByteContent(byte[] content);

        public abstract void SendJsonContent(string content);

        public abstract void SetAutoConnect(bool flag);
    }
}
