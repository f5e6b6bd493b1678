/*
 * Builds completion overlay screens from view models. Create picks the rewards variant when the
 * popup view model reports a valid reward, and otherwise the reward-less variant. Both variants
 * copy the title and subtitle, plus the badge and the primary button when these are present.
 * CreateGlobalChallenge always sets the logo and badge URLs, and adds only parts that carry an
 * icon URL.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.UI.Notification.PopUp;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.CompletionScreen
{
    public static class CompletionScreenFactory
    {
        public static CompletionOverlayScreen Create(PopUpViewModel viewModel)
        {
            // The choice rests only on HasValidReward, so a reward-less screen never shows coins,
            // experience or parts, even if the view model has them.
            if (viewModel.HasValidReward())
            {
                return CreateWithRewards(viewModel);
            }

            return CreateWithoutRewards(viewModel);
        }

        private static CompletionOverlayScreen CreateWithRewards(PopUpViewModel viewModel)
        {
            var screen = UIRect.Create<CompletionOverlayScreen>();

            screen.SetSubTitle(viewModel.SubTitle);
            screen.SetTitle(viewModel.Title);
            screen.AddCoinsReward(viewModel.Coins);
            screen.AddExperienceReward(viewModel.Experience);
            // A null or empty parts list adds no part rewards; each part adds one, using its promo
            // image URL.
            if (!viewModel.Parts.IsNullOrEmpty())
            {
                foreach (PartDetailData partData in viewModel.Parts)
                {
                    screen.AddPartReward(partData.Title, partData.PromoImageUrl, partData.Category);
                }
            }

            // Without an image URL no badge is set, and the screen's own default applies.
            if (viewModel.ImageUrl != null)
            {
                screen.SetBadge(viewModel.ImageUrl);
            }

            var button = viewModel.PrimaryButton;
            if (button != null)
            {
                // The closure invokes the button's action only when the screen fires it, and
                // passes the returned value to AsyncCall.
                screen.SetAction(
                    button.Text,
                    () => button.Action.Invoke()
                        .AsyncCall());
            }

            return screen;
        }

        private static CompletionOverlayScreen CreateWithoutRewards(PopUpViewModel viewModel)
        {
            var screen = UIRect.Create<CompletionOverlayScreenWithoutRewards>();

            screen.SetSubTitle(viewModel.SubTitle);
            screen.SetTitle(viewModel.Title);
            if (viewModel.ImageUrl != null)
            {
                screen.SetBadge(viewModel.ImageUrl);
            }

            var button = viewModel.PrimaryButton;
            if (button != null)
            {
                screen.SetAction(
                    button.Text,
                    () => button.Action.Invoke()
                        .AsyncCall());
            }

            return screen;
        }

        public static CompletionOverlayScreen CreateGlobalChallenge(GlobalChallengeRewardViewModel viewModel)
        {
            var screen = UIRect.Create<GlobalChallengeCompletionScreen>();

            screen.SetTitle(viewModel.Title);
            screen.SetSubTitle(viewModel.Message);
            screen.AddCoinsReward(viewModel.Coins);
            screen.AddExperienceReward(viewModel.Experience);
            screen.SetLogoUrl(viewModel.LogoUrl);
            screen.SetBadge(viewModel.BadgeUrl);

            // Parts with a null icon URL are skipped, so the shown part rewards can be fewer than
            // the listed parts.
            foreach (var part in viewModel.Parts)
            {
                if (part.PartIconUrl == null)
                {
                    continue;
                }

                screen.AddPartReward(part.PartTitle, part.PartIconUrl, part.PartCategory);
            }

            return screen;
        }
    }
}
