/*
 * Event data for received bytes: a text message, the bytes read and the source channel.
 */
using DotNetty.Transport.Channels;

namespace WelleDex.Services.NetServer.Eargs
{
    /// <summary>
    /// 通道接收信息事件
    /// </summary>
    public class EargsChannelRecv : System.EventArgs
    {
        public string Message { set; get; }
        public byte[] Content { set; get; }
        public IChannel ConnectionChannel { get;set; }

        public EargsChannelRecv()
       {
       }
    }
}
