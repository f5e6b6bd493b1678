/*
 * A completion-screen variant for global challenges that adds a remote logo and fills the shared
 * layout from a GlobalChallengeRewardViewModel instead of a pop-up model. LoadViews hides the logo
 * until Set supplies a URL for it.
 */
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.CompletionScreen
{
    public class GlobalChallengeCompletionScreen : CompletionOverlayScreen
    {
        private BasicRemoteImage logo;
        
        public override string AnalyticName => "global-challenge/completion-screen";

        protected override void LoadViews()
        {
            base.LoadViews();

            logo = root.AssertQ<BasicRemoteImage>("Logo");
            logo.SetDisplay(false);
        }

        public void Set(GlobalChallengeRewardViewModel viewModel)
        {
            SetTexts(viewModel.Title, viewModel.Message);
            SetBadge(viewModel.BadgeUrl);

            AddCoinsReward(viewModel.Coins);
            AddExperienceReward(viewModel.Experience);

            // Only parts with a non-null icon URL become tiles; AddPartReward still applies its
            // own empty check and the eight-tile limit.
            foreach (var part in viewModel.Parts)
            {
                if (part.PartIconUrl != null)
                {
                    AddPartReward(part.PartTitle, part.PartIconUrl, part.PartCategory);
                }
            }

            // A null or empty logo URL keeps the logo hidden.
            logo.SetDisplay(!string.IsNullOrEmpty(viewModel.LogoUrl));
            logo.Url = viewModel.LogoUrl;
        }
    }
}
