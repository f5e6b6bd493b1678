using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Xunit;

namespace Sydenor.Tests.Backend.Network
{
    /// <summary>
    /// The companion app's actions, by the names it sends, as the app's messages.
    /// </summary>
    public class CompAppIncomingDataTests
    {
        [Fact]
        public void TheChatToggleBecomesItsAction()
        {
            var message = CompAppIncomingDataFactory.CreateMessage("toggleChat", "");

            Assert.Equal(CompAppIncomingActionType.ToggleChat, message.Action);
        }
    }
}
