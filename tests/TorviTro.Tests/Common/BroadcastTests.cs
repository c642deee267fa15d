/*
 * Checks the static Broadcast registry. A push reaches only the handler registered under its name,
 * and reaches it no more once that name is uninstalled. The two-argument form hands the handler a
 * callback through which it can answer the pusher.
 */
using System.Collections.Generic;
using TorviTroCommon.Common.Utils;
using Xunit;

namespace TorviTro.Tests.Common
{
    public class BroadcastTests
    {
        [Fact]
        public void PushReachesHandlerOfItsNameUntilUninstalled()
        {
            var got = new List<object>();
            Broadcast.RegisterBroadcast<bool>("TestLoginEvent", flag => got.Add(flag));
            Broadcast.RegisterBroadcast<object>("TestOtherEvent", obj => got.Add("other"));

            Broadcast.PushBroadcast("TestLoginEvent", true);
            Broadcast.UninstallBroadcast("TestLoginEvent");
            // Only true is recorded: pushing TestLoginEvent never runs the TestOtherEvent handler,
            // and the false pushed after uninstalling finds no handler at all.
            Broadcast.PushBroadcast("TestLoginEvent", false);

            Assert.Equal(new List<object> { true }, got);
        }

        [Fact]
        public void CallbackFormAnswersItsCaller()
        {
            // as PanelTable answers "GetConditions" with its search conditions
            Broadcast.RegisterBroadcast<string, Dictionary<string, string>>("TestTable", (s, b) =>
            {
                if (!s.Equals("GetConditions")) return;
                b.Invoke(new Dictionary<string, string> { { "name", "a" } });
            });
            Dictionary<string, string> answer = null;

            // The handler returns early for any first argument but GetConditions, so this callback
            // is never invoked and answer stays null.
            Broadcast.PushBroadcast<string, Dictionary<string, string>>("TestTable", "Other", r => answer = r);
            Assert.Null(answer);
            Broadcast.PushBroadcast<string, Dictionary<string, string>>("TestTable", "GetConditions", r => answer = r);
            Assert.Equal("a", answer["name"]);
        }
    }
}
