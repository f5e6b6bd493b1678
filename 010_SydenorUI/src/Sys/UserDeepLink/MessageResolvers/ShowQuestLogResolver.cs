/*
 * Handles the quest-log deep link by pushing the quest log detail screen onto the stack instead of
 * navigating to it, and ignores the message.
 */
namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowQuestLogResolver : DeepLinkMessageResolverBase<Sydenor.Backend.Http.DeepLink.Messages.ShowQuestLogDeepLinkMessage>
    {
        protected override void Resolve(Sydenor.Backend.Http.DeepLink.Messages.ShowQuestLogDeepLinkMessage message)
        {
            global::Sydenor.UI.Common.ScreenSystem.Screens.Push(new global::Sydenor.Backend.QuestLog.Content.QuestLogDetailScreenAddress());
        }
    }
}
