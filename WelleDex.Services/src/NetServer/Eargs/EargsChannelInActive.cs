/*
 * Event data for a closed server connection: a text message and its channel.
 */
using DotNetty.Transport.Channels;

namespace WelleDex.Services.NetServer.Eargs
{
    public class EargsChannelInActive: System.EventArgs
    {
        public string Message { set; get; }
        public IChannel ConnectionChannel { get;set; }

        public EargsChannelInActive()
        {
        }
    }
}
