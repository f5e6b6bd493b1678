/*
 * The screen address for the quest log detail screen, built with no address parameters.
 */
namespace Sydenor.Backend.QuestLog.Content
{
    using ContentProvider;

    public class QuestLogDetailScreenAddress : BaseScreenAddress
    {
        public QuestLogDetailScreenAddress() : base(ScreenType.QuestLogDetailScreen, AddressParameters.Empty)
        {
        }
    }
}
