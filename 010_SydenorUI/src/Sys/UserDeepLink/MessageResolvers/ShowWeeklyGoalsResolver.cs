/*
 * Handles the weekly-goals deep link by pushing the weekly goals detail screen onto the stack, and
 * ignores the message contents.
 */
namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowWeeklyGoalsResolver : DeepLinkMessageResolverBase<Sydenor.Backend.Http.DeepLink.Messages.ShowWeeklyGoalsDeepLinkMessage>
    {
        protected override void Resolve(Sydenor.Backend.Http.DeepLink.Messages.ShowWeeklyGoalsDeepLinkMessage message)
        {
            global::Sydenor.UI.Common.ScreenSystem.Screens.Push(new global::Sydenor.Backend.WeeklyGoal.Content.WeeklyGoalsDetailScreenAddress());
        }
    }
}
