/*
 * Builds a clickable challenge tile from a view model. Several template parts are optional:
 * description, segmented progress, sunbeams and reward image. Each is null when the chosen
 * template lacks it, and each later step skips a missing one. Set fills the title, logo and click
 * action. It then adds tags and attributes from the challenge's signed, completed and start-date
 * state. It also fills segmented progress and the avatar-part reward preview.
 */
using System;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Translation;
using Sydenor.UI.Challenge.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class ChallengeTile : Tile
    {
        private readonly Label                     titleLabel;
        /// <summary>
        /// Nullable fields hold template parts that may be absent; the rest are required.
        /// </summary>
        private readonly Label?                    descriptionLabel;
        private readonly SegmentedProgress?        progress;
        private readonly RemoteImage               badge;
        private readonly RemoteImage               badgeBackground;
        private readonly VisualElement?            sunbeams;
        private readonly RemoteImage?              rewardImage;
        public ChallengeTile(TileSizeType sizeType, ChallengeTileViewModel data = null) : this(UitkTileAssets.GetChallengeTile(sizeType).CloneTree(), data)
        {
        }

        public ChallengeTile(VisualElement root, ChallengeTileViewModel data = null) : base(root)
        {
            titleLabel       = Root.AssertQ<Label>("TitleLabel");
            // Q returns null for a missing element, unlike AssertQ, which is used for the required
            // parts.
            descriptionLabel = Root.Q<Label>("DescriptionLabel");
            var progressRoot = Root.Q("SegmentedProgress");
            // The progress wrapper is only created when its root element exists.
            progress         = progressRoot is null ? null : new SegmentedProgress(progressRoot);
            badge            = Root.AssertQ<RemoteImage>("BadgeImage");
            badgeBackground  = Root.AssertQ<RemoteImage>("BadgeBackground");
            sunbeams         = Root.Q<VisualElement>("Sunbeams");
            rewardImage      = Root.Q<RemoteImage>("RewardImage");
            if (data != null)
            {
                Set(data);
            }
        }


        public void Set(ChallengeTileViewModel data)
        {
            Analytics              = data.Analytics;
            titleLabel.text        = data.Data.Title.ToUpper();
            // The time-status text goes to the description, which is hidden through SetTextOrHide
            // when the template has the label.
            descriptionLabel?.SetTextOrHide(ChallengeTimeHelper.GetChallengeTimeStatusText(data.Data, false));
            badge.Url              = data.Data.LogoUrl;
            badgeBackground.Url    = data.Data.LogoUrl;
            // Sunbeams are shown only for completed challenges.
            sunbeams?.SetDisplay(data.Data.IsCompleted);
            
            ClickAction            = () => data.OnTileClickAction?.Process().AsyncCall();
            
            AddTags(data);
            AddAttributes(data);
            SetProgress(data);
            SetReward(data.Data.PartRewardsPreview);
            Root.DeactivateChildrenPicking();
            SetCaptionTag(data.ContextData?.CaptionTag);
        }

        private void AddTags(ChallengeTileViewModel data)
        {
            // Joined and Done never appear together: Joined needs the challenge not completed, and
            // Done needs it completed.
            if (data.Data.IsSigned && !data.Data.IsCompleted)
            {
                var registeredTitle = I18n.Get("JoinedTag");
                AddTag(registeredTitle, Colors.Design3.NonContextual.Eucalyptus.Default, Colors.Design3.NonContextual.DarkInkBlue.Default, "Images/Vector/icon-yes-bold", Colors.Design3.NonContextual.DarkInkBlue.Default);
            }

            if (data.Data.IsCompleted)
            {
                var doneTitle = I18n.Get("DoneTag");
                AddTag(doneTitle, Colors.Design3.NonContextual.JonquilYellow.Default, Colors.Design3.NonContextual.DarkInkBlue.Default, "Images/Vector/icon-yes-bold", Colors.Design3.NonContextual.DarkInkBlue.Default);
            }

            // A start date later than the current UTC time adds the Coming Soon tag, independent
            // of the other two.
            if (data.Data.DateFrom > DateTime.UtcNow)
            {
                var comingSoonTitle = I18n.Get("ComingSoonTag");
                AddTag(comingSoonTitle, Colors.Design3.NonContextual.JeansBlue.Default, Colors.Design3.Text.OnColor, null, null);
            }
        }

        private void AddAttributes(ChallengeTileViewModel data)
        {
            // The registered-users count is always shown, even when it is zero.
            AddAttribute(new RegisteredUsers(data.Data.RacersCount).GetFormattedValue(), "Images/Vector/icon-user-check");
            if (data.Data.IsSigned && !data.Data.IsCompleted)
            {
                // The progress attribute appears only while the user is signed up and still
                // working on the challenge.
                AddAttribute(new ChallengeProgress(data.Data).GetFormattedValue(), "Images/Vector/icon-yes-circle");    
            }
            if (data.Data.Coins > 0)
            {
                AddAttribute(new Coins(data.Data.Coins).GetFormattedValue(),
                    "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            }
            if (data.Data.Experience > 0)
            {
                AddAttribute(new Experience(data.Data.Experience).GetFormattedValue(),
                    "Images/Vector/icon-xp", Colors.Design3.NonContextual.Eucalyptus.Default);
            }
        }

        private void SetProgress(ChallengeTileViewModel data)
        {
            if (progress == null)
            {
                return;
            }
            var segments = data.Data.ChallengeSegments;
            // This also catches empty segment lists before the All check below, which would return
            // true for an empty list.
            if (!data.Data.IsSigned || data.Data.IsCompleted || segments.Count == 0)
            {
                // (0, 0) leaves an empty bar for unsigned or finished challenges.
                progress.SetProgress(0, 0);
                return;
            }

            // When every segment reports its own progress, each gets its own value. For example,
            // three progressable segments pass three values.
            if (segments.All(x => x.IsProgressable()))
            {
                progress.SetProgress(segments.Select(x => x.GetProgress()).ToArray());
            }
            else
            {
                // Otherwise progress is counted by finished segments. For example, 4 segments with
                // 3 finished gives SetProgress(4, 3).
                progress.SetProgress(segments.Count, segments.Count(x => x.Finished));
            }
        }

        /// <summary>
        /// Public so the reward preview can be updated apart from Set; it does nothing when the
        /// template has no reward image.
        /// </summary>
        public void SetReward(RewardAvatarPartContractData data)
        {
            if (rewardImage == null)
            {
                return;
            }
            // A null reward removes the reward class and clears the image URL.
            background.EnableInClassList("has-reward", data != null);
            rewardImage.Url = data?.ImageUrl;
        }
    }
}
