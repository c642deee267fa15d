/*
 * Event data for a newly active server connection: a text message and its channel.
 */
using DotNetty.Transport.Channels;

namespace WelleDex.Services.NetServer.Eargs
{
    public class EargsChannelActive: System.EventArgs
    {
        public string Message { set; get; }
        public IChannel ConnectionChannel { get;set; }

        public EargsChannelActive()
        {
        }
    }
}
