/*
 * Shows the rewards of one challenge stage: a badge, the target distance or a final-stage title,
 * coin and XP amounts, virtual avatar-part rewards, and real rewards with a more-info link. Set
 * fills the fixed parts at once and then starts PopulateRewards in the background. PopulateRewards
 * builds list entries from a template taken out of the layout in LoadViews and fetches each avatar
 * part's details through the avatar parts manager. A CancellationTokenSource shared by Set, Close
 * and OnDisable cancels any earlier population, and Up and Down input scroll the view while the
 * screen is enabled.
 */
using PeldaRia.Analytics.Model;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using Sydenor.Backend;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.GlobalChallenge
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class GlobalChallengeStageRewardScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Vertical distance per Up or Down input; an offset of 720 becomes 360 after one Up.
        /// </summary>
        private const float NavigationScrollStep = 360f;

        private ScrollView scrollView;
        private Button closeButton;
        private RemoteImage badgeImage;
        private RemoteImage badgeBackground;
        private Label stageTargetLabel;
        private VisualElement coinReward;
        private Label coinRewardLabel;
        private VisualElement xpReward;
        private Label xpRewardLabel;
        private Label virtualRewardsLabel;
        private Label virtualRewardsDescLabel;
        private VisualElement virtualRewardsList;
        private Label realRewardsLabel;
        private Label realRewardsDescLabel;
        private Button moreInfoButton;
        private VisualElement realRewardsList;
        private VisualTreeAsset entryTemplate;

        /// <summary>
        /// Resolved from the Caliburn.Micro IoC container in Awake and used to fetch part titles
        /// and descriptions.
        /// </summary>
        private IAvatarPartsManager avatarPartsManager;

        /// <summary>
        /// Kept from the last Set call for the more-info button; it stays null until Set runs with
        /// a model.
        /// </summary>
        private string webUrl;

        /// <summary>
        /// Belongs to the population started by the latest Set; Set replaces it, and Close and
        /// OnDisable cancel, dispose and clear it.
        /// </summary>
        private CancellationTokenSource cts;

        public override string AnalyticName => "global-challenge/stage-reward-screen";
        protected override bool ApplySafeRightOffset => true;

        public override void OnEscape()
        {
            Close();
        }

        public override void Close()
        {
            // Cancelled before base.Close, so a pending part fetch stops instead of adding entries
            // to a closed screen.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
            base.Close();
        }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;

            avatarPartsManager = Caliburn.Micro.IoC.Get<IAvatarPartsManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            scrollView = root.AssertQ<ScrollView>("ScrollView");
            badgeImage = root.AssertQ<RemoteImage>("BadgeImage");
            badgeBackground = root.AssertQ<RemoteImage>("BadgeBackground");
            stageTargetLabel = root.AssertQ<Label>("StageTarget");

            coinReward = root.AssertQ("CoinReward");
            coinRewardLabel = coinReward.AssertQ<Label>("Value");
            xpReward = root.AssertQ("XpReward");
            xpRewardLabel = xpReward.AssertQ<Label>("Value");

            var virtualRewards = root.AssertQ("VirtualRewards");
            virtualRewardsLabel = virtualRewards.AssertQ<Label>("VirtualRewardsTitle");
            virtualRewardsDescLabel = virtualRewards.AssertQ<Label>("VirtualRewardsDescription");
            virtualRewardsList = virtualRewards.AssertQ("List");

            var realRewards = root.AssertQ("RealRewards");
            realRewardsLabel = realRewards.AssertQ<Label>("RealRewardsTitle");
            realRewardsDescLabel = realRewards.AssertQ<Label>("RealRewardsDescription");
            realRewardsList = realRewards.AssertQ("List");
            moreInfoButton = realRewards.AssertQ<Button>("MoreInfo");
            moreInfoButton.Clicked(OpenMoreInfoUrl);

            // The first child of the virtual list in the layout is the template for entries in
            // both lists. It is read before the lists are cleared, so the layout must contain that
            // child.
            entryTemplate = virtualRewardsList[0].GetTemplate();
            virtualRewardsList.Clear();
            realRewardsList.Clear();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            InputController.Instance.Down += ScrollDown;
            InputController.Instance.Up += ScrollUp;
        }

        protected void OnDisable()
        {
            InputController.Instance.Down -= ScrollDown;
            InputController.Instance.Up -= ScrollUp;

            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        public void Set(GlobalChallengeStageViewModel data, UnitSystem unitSystem)
        {
            // A null model leaves the screen as it was and starts no population.
            if (data == null)
            {
                return;
            }

            webUrl = data.WebUrl;

            badgeImage.Url = data.BadgeUrl;
            badgeBackground.Url = data.BadgeUrl;

            // The final stage shows a translated title instead of a distance; either text is
            // upper-cased.
            stageTargetLabel.text = (data.IsFinalStage?
                I18n.Get("GlobalChallengeDetailStageFinalTitle") :
                Units.FormatDistance(data.TargetMeters, unitSystem)).ToUpper();

            // Rows with zero coins or XP are hidden, but their labels still get text. N0 adds
            // group separators and no decimals, so 1500 coins shows as +1,500 in an English
            // culture.
            coinReward.SetDisplay(data.VirtualRewards.Coins > 0);
            coinRewardLabel.text = $"+{data.VirtualRewards.Coins:N0}";
            xpReward.SetDisplay(data.VirtualRewards.Experience > 0);
            xpRewardLabel.text = $"+{data.VirtualRewards.Experience:N0}";

            virtualRewardsDescLabel.text = data.IsFinalStage?
                I18n.Get("GlobalChallengeVirtualRewardsFinalDescription") :
                I18n.Get("GlobalChallengeVirtualRewardsDescription");
            realRewardsDescLabel.text = data.IsFinalStage?
                I18n.Get("GlobalChallengeRealRewardsFinalDescription") :
                I18n.Get("GlobalChallengeRealRewardsDescription");

            // The previous source is cancelled and disposed before being replaced, so an older
            // PopulateRewards that is still waiting on a part stops at its next cancellation
            // check.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();

            // The task goes to AsyncCall and is not awaited, so Set returns before any part
            // details arrive.
            PopulateRewards(data, cts.Token)
                .AsyncCall();
        }

        private async Task PopulateRewards(GlobalChallengeStageViewModel data, CancellationToken ct)
        {
            // Real rewards need no lookup, so their entries are built at once, before the first
            // await.
            realRewardsList.Clear();
            foreach (var reward in data.RealRewards)
            {
                realRewardsList.Add(CreateEntry(reward.Title, reward.Description, reward.ImageUrl));
            }

            virtualRewardsList.Clear();
            foreach (var part in data.VirtualRewards.Parts)
            {
                PartDetailData detail;
                try
                {
                    // Parts are fetched one after another; a cancelled fetch ends the method
                    // without touching the section visibility set below.
                    detail = await avatarPartsManager.GetPartAsync(part.Id, ct);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                // Checked again after the fetch returns, so a stale run adds no entries to lists
                // that a newer run has already cleared.
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                // Parts without details are skipped, so the list can end up shorter than Parts.
                if (detail != null)
                {
                    virtualRewardsList.Add(CreateEntry(detail.Title, detail.Description, part.ImageUrl));
                }
            }

            // Visibility depends on the number of Parts, not on the entries added, so a section
            // whose parts all lack details still shows its title with an empty list.
            var hasVirtualRewards = data.VirtualRewards.Parts.Count > 0;
            virtualRewardsLabel.SetDisplay(hasVirtualRewards);
            virtualRewardsDescLabel.SetDisplay(hasVirtualRewards);
            virtualRewardsList.SetDisplay(hasVirtualRewards);
            var hasRealRewards = data.RealRewards.Count > 0;
            realRewardsLabel.SetDisplay(hasRealRewards);
            realRewardsDescLabel.SetDisplay(hasRealRewards);
            realRewardsList.SetDisplay(hasRealRewards);
            moreInfoButton.SetDisplay(hasRealRewards);
        }

        private VisualElement CreateEntry(string title, string description, string imageUrl)
        {
            // Every entry clones the shared template; the entry object fills the clone, and only
            // its root element is kept.
            var entry = new GlobalChallengeRewardEntry(entryTemplate.CloneTree(), title, description, imageUrl);
            return entry.Root;
        }

        private void OpenMoreInfoUrl()
        {
            // Platforms that cannot open an external browser get a QR dialog for the same URL
            // instead.
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                Screens.ShowUitkDialog(QRDialog.Create(QRDialogViewModelFactory.CreateGlobalChallengeMoreInfo(webUrl)), true);
            }
            else
            {
                UIUtils.OpenUrl(webUrl);
            }
        }

        private void ScrollDown()
        {
            // Only y changes; x is carried over unchanged.
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y + NavigationScrollStep);
        }

        private void ScrollUp()
        {
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y - NavigationScrollStep);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            // Focus starts on the close button.
            navigation.Default = closeButton;
        }
    }
}
