/*
 * Builds a scrollable overlay dialog for one challenge stage's rewards. It shows the stage badge
 * over a blurred, circular-masked copy of itself, the stage target, a coin or XP amount, and two
 * lists of reward entries: avatar parts (virtual) and real rewards. Initialize creates every
 * widget up front, mostly hidden. SetAddress stores analytics data and passes the address to the
 * companion controller, and Set fills the widgets from a stage view model and rebuilds the entry
 * views. The two entry lists are shared by Set, ClearOldEntries, LayoutChildren and
 * InnerNavigation. Layout stacks everything vertically, and navigation chains the close button,
 * the more-info link and the entries up and down.
 */
using PeldaRia.Utils;
using Sydenor.UI.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using Sydenor.Backend.AnalyticsNew.Common;
using PeldaRia.Analytics;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.GlobalChallenge.Content;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.GlobalChallenge.Dialogs {
    public class GlobalChallengeStageRewardScreen : OverlayScreenWithNavigation, IAddressableScreen, IScaling<DashboardScaling> {
        /// <summary>
        /// Texture used as the circular mask for the blurred background copy of the badge.
        /// </summary>
        private const string MaskPath = "Images/Design3/Masks/circular-mask";
        /// <summary>
        /// Vertical gap in pixels between stacked labels in LayoutChildren.
        /// </summary>
        private const int Margin = 12;
        /// <summary>
        /// Entry views built by Set and destroyed by ClearOldEntries. Their order decides both the
        /// vertical order in LayoutChildren and the order of navigation nodes.
        /// </summary>
        private List<GlobalChallengeEntryView> virtualRewardsList = new List<GlobalChallengeEntryView>();
        private List<GlobalChallengeEntryView> realRewardsList = new List<GlobalChallengeEntryView>();

        private UIScrollView contentScrollView;

        private UIMaskedCachedRawImageView stageBackgroundMaskedImage;
        private UICachedRawImageView stageImage;
        private UILabel stageTargetLabel;
        private UIImageLabel coinsPerStage;
        private UIImageLabel xpPerStage;
        private UILabel virtualRewardsLabel;
        private UILabel virtualRewardsDescLabel;
        private SimpleButton moreInfo;
        private UIButton closeButton;
        private UILabel realRewardsLabel;
        private UILabel realRewardsDescLabel;

        private IViewAnalyticDataFactory viewAnalyticDataFactory = null;
        private IAddressableViewAnalyticsData analyticsData = null;

        private GlobalChallengeStageRewardController Controller { get; set; }
        /// <summary>
        /// Width shared by description labels and entries, at 80% of the screen; for example, a
        /// 1000-wide screen gives 800.
        /// </summary>
        private float CommonWidth => 0.8f * Width;

        public IScreenAddress Address { get; private set; }

        protected override void Awake() {
            base.Awake();

            // Initialize binds moreInfo to Controller.OpenMoreInfoUrl. Controller must therefore
            // be set before Initialize runs, because creating that delegate from a null Controller
            // throws.
            Controller = AddComponent<GlobalChallengeStageRewardController>();
            viewAnalyticDataFactory = Caliburn.Micro.IoC.Get<IViewAnalyticDataFactory>();
        }

        protected override void Initialize() {
            base.Initialize();

            BackgroundColor = global::Sydenor.UI.Common.Consts.Colors.Design3.Background.OverlayDialog;
            CloseOnEscape = true;
            CloseOnClick = false;

            contentScrollView = ScrollViewFactory.Create(transform);
            contentScrollView.name = nameof(contentScrollView);
            contentScrollView.Horizontal = false;
            // Vertical scrolling stays on, but the scrollbar object is removed so no bar is drawn.
            Destroy(contentScrollView.VerticalScrollBar.gameObject);

            // Parented to the scroll content, so the close button scrolls away with the rest of
            // the dialog.
            closeButton = ButtonFactory.Design3.Create(
                contentScrollView.Content.transform,
                "closeButton",
                ButtonStyles.Close.LargeLight,
                action: Close,
                icon: Resources.Load<Sprite>("Images/Design3/icon-no")
            );

            stageBackgroundMaskedImage = UIRect.Create<UIMaskedCachedRawImageView>(contentScrollView.Content.transform, nameof(stageBackgroundMaskedImage));
            // Starts transparent and becomes white only when its texture has loaded, so no empty
            // frame shows while the URL is fetched.
            stageBackgroundMaskedImage.Hidden = true;
            stageBackgroundMaskedImage.MaskTexture = Resources.Load<Texture2D>(GlobalChallengeStageRewardScreen.MaskPath);
            stageBackgroundMaskedImage.Blurred = true;
            stageBackgroundMaskedImage.Color = Colors.Clear;
            stageBackgroundMaskedImage.Loaded += () => stageBackgroundMaskedImage.Color = Colors.White;

            stageImage = UIRect.Create<UICachedRawImageView>(contentScrollView.Content.transform, nameof(stageImage));
            stageImage.Hidden = true;
            stageImage.Color = Colors.Clear;
            stageImage.Loaded += () => stageImage.Color = Colors.White;

            stageTargetLabel = LabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                nameof(stageTargetLabel),
                LabelStyles.Display60,
                global::Sydenor.UI.Common.Consts.Colors.Design3.Text.Default
            );

            coinsPerStage = ImageLabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                nameof(coinsPerStage),
                LabelStyles.Text24Bold,
                Resources.Load<Sprite>("Images/Design3/icon-coin"),
                Colors.Design3.NonContextual.JonquilYellow.Default,
                iconSize: 32);
            // Coins and XP share one spot in LayoutChildren, and Set makes exactly one of them
            // visible.
            coinsPerStage.Hidden = true;

            xpPerStage = ImageLabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                nameof(xpPerStage),
                LabelStyles.Text24Bold,
                Resources.Load<Sprite>("Images/Design3/icon-xp"),
                Colors.Design3.NonContextual.Eucalyptus.Default,
                iconSize: 32);
            xpPerStage.Hidden = true;

            virtualRewardsLabel = LabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                nameof(virtualRewardsLabel),
                LabelStyles.Text24ExtraBold,
                global::Sydenor.UI.Common.Consts.Colors.Design3.Text.Default
            );
            virtualRewardsLabel.Text = I18n.Get("GlobalChallengeDetailStageVirtualRewardsLabel").ToUpper();
            virtualRewardsLabel.Alignment = TextAnchor.MiddleLeft;
            // Headers use uppercase text with wide character spacing and stay hidden until Set
            // finds entries for their section.
            virtualRewardsLabel.TextComponent.characterSpacing = 22;
            virtualRewardsLabel.Hidden = true;

            virtualRewardsDescLabel = LabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                nameof(virtualRewardsDescLabel),
                LabelStyles.Text24Bold,
                global::Sydenor.UI.Common.Consts.Colors.Design3.Text.Muted
            );
            virtualRewardsDescLabel.Text = I18n.Get("GlobalChallengeVirtualRewardsDescription");
            virtualRewardsDescLabel.Alignment = TextAnchor.UpperLeft;
            virtualRewardsDescLabel.Hidden = true;

            moreInfo = ButtonFactory.Design3.Create(
                contentScrollView.Content.transform,
                nameof(moreInfo),
                ButtonStyles.TextLinkButton,
                I18n.Get("GlobalChallengeMoreOnSydenor").ToUpper(),
                action: Controller.OpenMoreInfoUrl
            );
            LabelFactory.Design3.Style(moreInfo.Label, LabelStyles.Text24Bold);
            moreInfo.Hidden = true;

            realRewardsLabel = LabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                nameof(realRewardsLabel),
                LabelStyles.Text24ExtraBold,
                global::Sydenor.UI.Common.Consts.Colors.Design3.Text.Default
            );
            realRewardsLabel.Text = I18n.Get("GlobalChallengeDetailStageRealRewardsLabel").ToUpper();
            realRewardsLabel.Alignment = TextAnchor.MiddleLeft;
            realRewardsLabel.TextComponent.characterSpacing = 22;
            realRewardsLabel.Hidden = true;

            realRewardsDescLabel = LabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                nameof(realRewardsDescLabel),
                LabelStyles.Text24Bold,
                global::Sydenor.UI.Common.Consts.Colors.Design3.Text.Muted
            );

            realRewardsDescLabel.Alignment = TextAnchor.UpperLeft;
            realRewardsDescLabel.Text = I18n.Get("GlobalChallengeRealRewardsDescription");
            realRewardsDescLabel.Hidden = true;
        }

        public void SetAddress(IScreenAddress address) {
            // Only a GlobalChallengeStageRewardScreenAddress is accepted; any other address type
            // throws before any state changes.
            if (!(address is GlobalChallengeStageRewardScreenAddress gcsAddress)) {
                throw new ArgumentOutOfRangeException(nameof(address), $"For {GetType().Name} expected {nameof(GlobalChallengeStageRewardScreenAddress)} but got {address.GetType().Name}");
            }
            // AnalyticPath returns this value, so it reflects the most recent address.
            analyticsData = viewAnalyticDataFactory.ScreenAnalyticsData(gcsAddress);
            Address = gcsAddress;

            Controller.OnAddressChanged();
            Controller.Set(gcsAddress);

            // The new address can change what gets shown, so layout is requested again.
            NeedsLayoutChildren = true;  
        }

        public override IAddressableViewAnalyticsData AnalyticPath => analyticsData;

        /// <summary>
        /// Because this method is async void, it runs synchronously up to the first part lookup.
        /// The virtual-part entries, the header visibility and the layout flags are applied only
        /// after every lookup has completed.
        /// </summary>
        public async void Set(GlobalChallengeStageViewModel data, UnitSystem unitSystem) {
            // With null data the screen keeps whatever it showed before.
            if (data == null) {
                return;
            }

            if (data.IsFinalStage) {
                SetAsFinalStage();
            } else {
                SetAsRegularStage(data, unitSystem);
            }

            // The badge and its blurred background share one URL, and the Loaded handlers from
            // Initialize fade each one in.
            stageImage.Url = data.BadgeUrl;
            stageImage.Active = true;
            
            stageBackgroundMaskedImage.Url = data.BadgeUrl;
            stageBackgroundMaskedImage.Active = true;

            // N0 adds group separators and drops decimals. For example, 1500 coins give "+1,500"
            // in an English culture, while other cultures may use a different separator.
            coinsPerStage.Text = $"+{data.VirtualRewards.Coins:N0}";
            coinsPerStage.TrimSize();
            xpPerStage.Text = $"+{data.VirtualRewards.Experience:N0}";
            xpPerStage.TrimSize();
            // Coins take precedence. If Coins is above zero, the coin label shows and the XP label
            // hides; otherwise XP shows, even when it is also zero, which gives "+0".
            if (0 < data.VirtualRewards.Coins) {
                coinsPerStage.Active = true;
                xpPerStage.Hidden = true;
            } else {
                coinsPerStage.Hidden = true;
                xpPerStage.Active = true;
            }

            // Entries from a previous Set are destroyed first, so repeated calls do not stack
            // duplicates.
            ClearOldEntries();

            // Real-reward entries are built synchronously from the view model, with no lookup.
            for (var i = 0; i < data.RealRewards.Count; ++i) {
                var rewardView = UIRect.Create<GlobalChallengeEntryView>(contentScrollView.Content.transform);

                rewardView.Set(data.RealRewards[i].Title, data.RealRewards[i].Description,
                    data.RealRewards[i].ImageUrl, EntryType.StageReward);
                
                realRewardsList.Add(rewardView);
            }
            var avatarPartsManager = Caliburn.Micro.IoC.Get<IAvatarPartsManager>();
            for (var i = 0; i < data.VirtualRewards.Parts.Count; ++i) {
                // Each part's title and description are fetched one at a time, in part order, so
                // entries are added in the same order as the Parts list. The image still comes
                // from the view model.
                var partSummary = await avatarPartsManager.GetPartAsync(data.VirtualRewards.Parts[i].Id);
                var rewardView = UIRect.Create<GlobalChallengeEntryView>(contentScrollView.Content.transform);
                
                rewardView.Set(partSummary.Title, partSummary.Description,
                    data.VirtualRewards.Parts[i].ImageUrl, EntryType.StageReward);
                
                virtualRewardsList.Add(rewardView);
            }

            // Each header and its description appear only when their list has entries. The
            // more-info link belongs to the real-rewards section.
            virtualRewardsLabel.Active = virtualRewardsDescLabel.Active = data.VirtualRewards.Parts.Count > 0;
            realRewardsLabel.Active = realRewardsDescLabel.Active = moreInfo.Active = data.RealRewards.Count > 0;

            // The entry list has changed, so the navigation chain must be rebuilt to include the
            // new entries.
            NeedsUpdateNavigation = true;
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The container update request is ignored; this screen relies only on its own layout and
        /// navigation flags.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate() {
            // Do nothing
        }

        private void SetAsFinalStage() {
            stageTargetLabel.Text = I18n.Get("GlobalChallengeDetailStageFinalTitle");
            stageTargetLabel.TrimSize();
            virtualRewardsDescLabel.Text = I18n.Get("GlobalChallengeVirtualRewardsFinalDescription");
            // Final-stage descriptions replace the texts set in Initialize. Regular stages restore
            // them, which matters if this screen is reused after a final stage.
            virtualRewardsDescLabel.TrimSize(CommonWidth);
            realRewardsDescLabel.Text = I18n.Get("GlobalChallengeRealRewardsFinalDescription");
            realRewardsDescLabel.TrimSize(CommonWidth);
        }

        private void SetAsRegularStage(GlobalChallengeStageViewModel data, UnitSystem unitSystem) {
            // Regular stages show their target distance, formatted from meters in the given unit
            // system, instead of the final-stage title.
            stageTargetLabel.Text = Units.FormatDistance(data.TargetMeters, unitSystem);
            stageTargetLabel.TrimSize();
            // These calls restore the regular texts in case a final stage replaced them earlier.
            virtualRewardsDescLabel.Text = I18n.Get("GlobalChallengeVirtualRewardsDescription");
            virtualRewardsDescLabel.TrimSize(CommonWidth);
            realRewardsDescLabel.Text = I18n.Get("GlobalChallengeRealRewardsDescription");
            realRewardsDescLabel.TrimSize(CommonWidth);
        }

        protected override void LayoutChildren() {
            base.LayoutChildren();

            // The close button sits 10 px from the right edge and 40 px from the top of the
            // content.
            closeButton.Right = Width - 10;
            closeButton.Top = 40;

            contentScrollView.Position = Vector2.zero;
            contentScrollView.Size = new Vector2(Width, Height);
            
            // The badge is a 144 px square, centered, 68 px from the top. The 600 px masked copy
            // is centered on it, so the blurred halo spreads well beyond the badge.
            var circleSize = 144;
            stageImage.Size = new Vector2(circleSize, circleSize);
            stageImage.CenterX = Width / 2;
            stageImage.Top = 68;
            Vector2 maskSize = new Vector2(600f,600f);

            stageBackgroundMaskedImage.Size = maskSize;
            stageBackgroundMaskedImage.Center = stageImage.Center;

            stageTargetLabel.Top = stageImage.Bottom + Margin;
            stageTargetLabel.CenterX = Width / 2;
            
            coinsPerStage.Top = stageTargetLabel.Bottom + Margin;
            coinsPerStage.CenterX = Width / 2;
            
            // XP is placed exactly over coins; Set keeps only one of the two visible.
            xpPerStage.Center = coinsPerStage.Center;

            virtualRewardsLabel.TrimSize(CommonWidth);
            virtualRewardsLabel.CenterX = Width / 2;
            // A larger gap of 68 px separates the stage summary from the virtual rewards section.
            virtualRewardsLabel.Top = coinsPerStage.Bottom + 68;
            
            virtualRewardsDescLabel.TrimSize(CommonWidth);
            virtualRewardsDescLabel.Top = virtualRewardsLabel.Bottom + Margin;
            virtualRewardsDescLabel.CenterX = Width / 2;

            // Virtual rewards
            for (var i = 0; i < virtualRewardsList.Count; i++) {
                virtualRewardsList[i].Left = virtualRewardsDescLabel.Left;
                virtualRewardsList[i].Width = CommonWidth;
                virtualRewardsList[i].SetPrefferedHeight();
                // Each entry's offset multiplies its own height by its index, so spacing is even
                // when all entries share a height. For example, with the description bottom at 500
                // and a height of 100, entries start at 540, 680 and 820.
                virtualRewardsList[i].Top = virtualRewardsDescLabel.Bottom + 40 + (virtualRewardsList[i].Size.y + 40) * i;
            }

            realRewardsLabel.TrimSize(CommonWidth);
            // With no virtual entries, the real section starts right under the virtual
            // description. Otherwise it starts 128 px (4 × 32) below the last virtual entry.
            realRewardsLabel.Top = virtualRewardsList.Count == 0
                ? virtualRewardsDescLabel.Bottom
                : virtualRewardsList[virtualRewardsList.Count - 1].Bottom + 4 * 32;
            realRewardsLabel.CenterX = Width / 2;
            
            realRewardsDescLabel.TrimSize(CommonWidth);
            realRewardsDescLabel.Top = realRewardsLabel.Bottom + Margin;
            realRewardsDescLabel.CenterX = Width / 2;

            // The link is left-aligned with the description above it, not centered.
            moreInfo.Left = realRewardsDescLabel.Left;
            moreInfo.Top = realRewardsDescLabel.Bottom + Margin;

            for (var i = 0; i < realRewardsList.Count; i++) {
                realRewardsList[i].Left = realRewardsDescLabel.Left;
                realRewardsList[i].Width = CommonWidth;
                realRewardsList[i].SetPrefferedHeight();
                // Real entries start below the more-info link and use the same height-times-index
                // spacing as the virtual entries.
                realRewardsList[i].Top = moreInfo.Bottom + 40 + (realRewardsList[i].Size.y + 40) * i;
            }

            // The content height sets the scroll extent. It adds 120 px of padding below the last
            // real entry, or below the real description when there are no real entries.
            contentScrollView.Content.Height = realRewardsList.Count <= 0 
                ? realRewardsDescLabel.Bottom + 120 
                : realRewardsList[realRewardsList.Count - 1].Bottom + 120;
        }

        /// <summary>
        /// Destroys the entry game objects and empties both lists, so layout and navigation no
        /// longer refer to destroyed views.
        /// </summary>
        private void ClearOldEntries() {

            for (var i = 0; i < realRewardsList.Count; i++) {
                Destroy(realRewardsList[i].gameObject);
            }
            realRewardsList.Clear();
            
            for (var i = 0; i < virtualRewardsList.Count; i++) {
                Destroy(virtualRewardsList[i].gameObject);
            }
            
            virtualRewardsList.Clear();
        }

        protected override void InnerNavigation(global::Sydenor.UI.Common.Navigation.UINavigation navigation) {
            var closeNode = navigation.Add(closeButton.ButtonComponent);
            var infoNode = navigation.Add(moreInfo.ButtonComponent);

            navigation.Default = closeNode;
            // Close and more-info point to each other in both directions, so they form a closed
            // loop when there are no rewards.
            closeNode.Down(infoNode).Up(infoNode);
            infoNode.Up(closeNode).Down(closeNode);

            var rewardNodes = GetRewardNodes(navigation);
            // With no reward entries, navigation stays as the two-node loop.
            if (rewardNodes.IsNullOrEmpty()) {
                return;
            }
            // This replaces the earlier Down link to close, so Down from more-info now enters the
            // rewards. The last reward's Down is null, which ends the chain, while close's Up
            // still leads to more-info.
            infoNode.Down(rewardNodes.First());
            for (var i = 0; i < rewardNodes.Count; ++i) {
                rewardNodes[i].Up(i == 0
                    ? infoNode
                    : rewardNodes[i - 1]);
                rewardNodes[i].Down(i + 1 < rewardNodes.Count
                    ? rewardNodes[i + 1]
                    : null);
            }
        }

        /// <summary>
        /// Registers one node per entry: virtual entries first, then real ones, in list order.
        /// Navigation therefore goes from more-info to the virtual entries and then down to the
        /// real ones.
        /// </summary>
        private List<global::Sydenor.UI.Common.Navigation.Node> GetRewardNodes(global::Sydenor.UI.Common.Navigation.UINavigation navigation) {
            List<global::Sydenor.UI.Common.Navigation.Node> nodes = new List<global::Sydenor.UI.Common.Navigation.Node>();
            virtualRewardsList.ForEach(vr => {
                var rewardNode = navigation.Add(vr.GetComponent<UnityEngine.UI.Selectable>());
                nodes.Add(rewardNode);
            });
            realRewardsList.ForEach(rr => {
                var rewardNode = navigation.Add(rr.GetComponent<UnityEngine.UI.Selectable>());
                nodes.Add(rewardNode);
            });
            return nodes;
        }
    }
}
