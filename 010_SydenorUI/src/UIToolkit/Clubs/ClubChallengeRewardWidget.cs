/*
 * Keeps the reward figures from a club challenge's details and opens the reward description screen
 * with them when the rewards link is clicked. Values are cached in SetData and read only at click
 * time, so the screen always shows the latest SetData values.
 */
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeRewardWidget : UitkTemplateScript
    {
        private int totalRouteToComplete;
        private int clubPointsPerRoute;
        private string logoUrl;

        public ClubChallengeRewardWidget(VisualElement root) : base(root)
        {
            root.AssertQ<Button>("ClubChallengeRewardsLink").Clicked(OnRewardsButtonClicked);
        }

        public void SetData(ClubChallengeDetailData challengeDetailData)
        {
            totalRouteToComplete = challengeDetailData.GoalsCount;
            
            // If Goals is null or empty, clubPointsPerRoute keeps its previous value, which is 0
            // if SetData has never set it. Otherwise only the first goal's points are read.
            if (challengeDetailData.Goals is { Length: > 0 })
            {
                clubPointsPerRoute = challengeDetailData.Goals[0].ClubPoints;
            }
            logoUrl = challengeDetailData.LogoImageUrl;
        }

        private void OnRewardsButtonClicked()
        {
            // SetData is called before Push, so the screen's labels are filled before it is shown.
            var screen = Screens.Create<ClubChallengeRewardDescriptionScreen>();
            
            screen.SetData(totalRouteToComplete, clubPointsPerRoute, logoUrl);
            
            Screens.Push(screen);
        }
    }
}
