/*
 * Binds one row of a club challenge leaderboard. The constructor finds the row's child elements by
 * name once, and SetData fills their text on each call. SetData also turns the leader style and
 * icon on or off, gives the user's own club a subtle background, and makes the row open that
 * club's detail screen when clicked.
 */
using Sydenor.Backend.Social.Content;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeLeaderboardItem : UitkTemplateScript
    {
        private const string LeaderClassName = "leader";
        private const string SubtleClassName = "background-subtle";
        private readonly VisualElement itemContainer;
        private readonly VisualElement leaderIcon;
        private readonly Label clubNameLabel;
        private readonly Label slashLabel;
        private readonly Label lockedRoutesLabel;
        private readonly Label positionLabel;
        private readonly Label totalRoutesLabel;

        public ClubChallengeLeaderboardItem(VisualElement root) : base(root)
        {
            // The names queried here must match the element names in the row's template.
            itemContainer = root.AssertQ("ClubLeaderboardBackground");
            VisualElement clubData = root.AssertQ("ClubLeaderboardClubData");
            positionLabel = clubData.AssertQ<Label>("ClubPosition");
            clubNameLabel = clubData.AssertQ<Label>("ClubName");
            leaderIcon = clubData.AssertQ("LeaderIcon");
            VisualElement progressData = root.AssertQ("ClubLeaderboardProgressData");
            lockedRoutesLabel = progressData.AssertQ<Label>("ProgressDone");
            slashLabel = progressData.AssertQ<Label>("ProgressSlash");
            totalRoutesLabel = progressData.AssertQ<Label>("ProgressGoal");
        }

        public void SetData(int position, string clubName, string finishedRoutes, string totalRoutes, bool isLeader, bool isUserClub, string clubId)
        {
            itemContainer.EnableInClassList(SubtleClassName, isUserClub);

            // A position of 1 is shown as "1.".
            positionLabel.text = position + ".";
            positionLabel.EnableInClassList(LeaderClassName, isLeader);

            clubNameLabel.text = clubName;
            clubNameLabel.EnableInClassList(LeaderClassName, isLeader);

            lockedRoutesLabel.text = finishedRoutes;
            lockedRoutesLabel.EnableInClassList(LeaderClassName, isLeader);

            // The slash label's text is never set here; it only takes the leader class so that it
            // matches the labels on either side of it.
            slashLabel.EnableInClassList(LeaderClassName, isLeader);

            totalRoutesLabel.text = totalRoutes;
            totalRoutesLabel.EnableInClassList(LeaderClassName, isLeader);

            // The icon is displayed only for the leading club.
            leaderIcon.SetDisplay(isLeader);
            leaderIcon.EnableInClassList(LeaderClassName, isLeader);
            
            itemContainer.DeactivateChildrenPicking();
            // The click pushes the detail screen for the clubId passed to this SetData call.
            itemContainer.Clicked(() => Screens.Push(new ClubDetailScreenAddress(clubId)));
        }
    }
}
