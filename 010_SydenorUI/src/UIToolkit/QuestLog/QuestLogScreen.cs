/*
 * Loads the quest log on a background thread and fills the header progress, reward box and quest
 * list, switching among the loading, error and content views. LoadViews binds the elements once
 * and starts on the loading view. OnEnable, Try again, a main-reward claim and
 * RequestContainerUpdate each cancel the previous token source before starting LoadContent, which
 * fetches the data and hands it to OnLoaded on the main thread. Claims go through QuestLogManager
 * and push a RewardOverlayScreen with PublishClaimMessage as its callback. SetUpNavigation wires
 * directional navigation according to which of the three views is displayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.QuestLog;
using Sydenor.Backend.QuestLog.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.WeeklyGoals;
using Sydenor.UI.UserProfile.AvatarSetup;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.QuestLog
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class QuestLogScreen : UitkScreen, IAddressableScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Shared by every load start: each start cancels the previous source first, so a
        /// superseded load sees cancellation after fetching and returns without touching the UI.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Taken from the placeholder child of QuestList in LoadViews and cloned once per quest in
        /// OnLoaded.
        /// </summary>
        private VisualTreeAsset questItemAsset;

        private ContentMenu contentMenu;
        private StatusBar statusBar;
        private VisualElement error;
        private Button tryAgainButton;
        private VisualElement loading;
        private VisualElement content;
        private Label titleLabel;
        private VisualElement progressElements;
        private Label progressDone;
        private Label progressGoal;
        private VisualElement rewardBox;
        private RemoteImage rewardImage;
        private Label rewardNameLabel;
        private Button previewButton;
        private Button claimButton;
        private Label rewardClaimedLabel;
        private VisualElement questList;

        private QuestLogManager questLogManager;
        private IAvatarInfoManager avatarInfoManager;

        /// <summary>
        /// Set by OnLoaded from the last successful load; PreviewReward and ClaimMainRewardAsync do
        /// nothing while this is null.
        /// </summary>
        private AvatarPartItem rewardPart;
        /// <summary>
        /// Quest id passed to ClaimQuest for the main reward; an empty or null value makes
        /// ClaimMainRewardAsync return early.
        /// </summary>
        private string mainRewardQuestId;


        public IScreenAddress Address { get; private set; }


        public override void OnEscape() => Close();


        protected override void Awake()
        {
            base.Awake();

            questLogManager = IoC.Get<QuestLogManager>();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            //Menu and Status
            contentMenu = new ContentMenu(root.AssertQ<VisualElement>("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ<VisualElement>("StatusBar"));

            // Views
            error = root.AssertQ(className: "dynamic-error-view");
            {
                tryAgainButton = error.AssertQ<Button>();
            }
            loading = root.AssertQ(className: "dynamic-loading");
            content = root.AssertQ(className: "dynamic-content");

            var contentScrollView = root.AssertQ<ScrollView>("ContentScrollView");
            {
                titleLabel = root.AssertQ<Label>("ScreenTitle");
                var headerProgress = root.AssertQ<VisualElement>("HeaderProgress");
                {
                    progressElements = headerProgress.AssertQ<VisualElement>("ProgressElements");
                    progressDone = headerProgress.AssertQ<Label>("Done");
                    progressGoal = headerProgress.AssertQ<Label>("Goal");
                }
                rewardBox = root.AssertQ<VisualElement>("RewardBox");
                {
                    rewardImage = rewardBox.AssertQ<RemoteImage>("RewardImage");
                    rewardNameLabel = rewardBox.AssertQ<Label>("RewardName");
                    previewButton = rewardBox.AssertQ<Button>("PreviewButton");
                    claimButton = rewardBox.AssertQ<Button>("ClaimButton");
                    rewardClaimedLabel = rewardBox.AssertQ<Label>("RewardClaimed");
                }
                questList = root.AssertQ<VisualElement>("QuestList");
                {
                    // Reads the template from the first child and then clears the list, so the
                    // markup needs at least one child here and the list starts empty.
                    questItemAsset = questList[0].GetTemplate();
                    questList.Clear();
                }

                new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), contentScrollView);
            }

            previewButton.Clicked(PreviewReward, "quest-log/preview-reward");
            claimButton.AsyncClicked(ClaimMainRewardAsync, "quest-log/claim-main-reward");
            // Restarts loading with reload false, so the loading view is shown again and a failure
            // shows the error view.
            tryAgainButton.Clicked(() =>
            {
                cts?.Cancel();
                cts = new CancellationTokenSource();
                LoadContent(cts.Token, false).AsyncCall(null, null, nameof(LoadViews));
            });

            // Starts on the loading view, so SetUpNavigation takes its loading branch until
            // content arrives.
            ShowLoading();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            cts?.Cancel();
            cts = new CancellationTokenSource();
            // Every enable starts a fresh load, cancelling any load still running from before.
            LoadContent(cts.Token, false).AsyncCall(null, null, nameof(OnEnable));
        }

        /// <summary>
        /// With reload false, the loading view is shown first and a failed fetch shows the error
        /// view; with reload true, the current view stays and a failed fetch leaves the old content
        /// in place.
        /// </summary>
        private async Task LoadContent(CancellationToken ct, bool reload)
        {
            // Avoid early loading showing a content that could be outdated
            if (!reload)
            {
                ShowLoading();
            }

            // The three manager calls run one after another off the main thread.
            await Awaitable.BackgroundThreadAsync();

            var quests = await questLogManager.GetQuests(ct);
            var (rewardItem, rewardUnlocked, rewardClaimable) = await questLogManager.GetQuestLogReward(ct);
            var mainRewardId = await questLogManager.GetMainRewardQuestId(ct);

            // UI elements are only touched after returning to the main thread.
            await Awaitable.MainThreadAsync();

            // Checked after the fetch, so a load cancelled mid-way drops its results instead of
            // overwriting a newer load.
            if (ct.IsCancellationRequested)
            {
                return;
            }
            OnLoaded(quests, rewardItem, rewardUnlocked, rewardClaimable, mainRewardId, reload);
        }

        private void OnLoaded(List<QuestData> quests,
            AvatarPartItem reward,
            bool rewardUnlocked,
            bool rewardClaimable,
            string rewardQuestId,
            bool reload)
        {
            // A null list marks a failed fetch; during a reload it is ignored so the shown content
            // survives.
            if (quests == null)
            {
                if (!reload) ShowError();
                return;
            }

            mainRewardQuestId = rewardQuestId;
            rewardPart = reward;

            titleLabel.text = I18n.Get("questLogTileTitle").ToUpper();

            // A quest counts as done when UnlockedAt is set past DateTime.MinValue; with 5 quests
            // and 2 unlocked the header reads 2 and 5, and five progress elements are built, the
            // first two with the on class.
            var done = quests.Count(q => q.UnlockedAt > DateTime.MinValue);
            var goal = quests.Count;
            progressDone.text = done.ToString();
            progressGoal.text = goal.ToString();

            progressElements.Clear();
            for (var i = 0; i < goal; i++)
            {
                var el = new VisualElement();
                el.AddToClassList("progress-element");
                el.EnableInClassList("on", i < done);
                progressElements.Add(el);
            }

            var hasReward = reward != null;
            rewardBox.SetDisplay(hasReward);
            if (hasReward)
            {
                rewardImage.Url = reward.PromoImageUrl;
                rewardNameLabel.text = reward.Title;

                // Exactly one of the three shows: unlocked shows only the claimed label, claimable
                // but not unlocked shows Claim, and neither shows Preview.
                previewButton.SetDisplay(!rewardClaimable && !rewardUnlocked);
                claimButton.SetDisplay(rewardClaimable && !rewardUnlocked);
                rewardClaimedLabel.SetDisplay(rewardUnlocked);
            }

            questList.Clear();
            // An empty list gets a centred muted label in place of items, so the content view is
            // never blank.
            if (quests.Count == 0)
            {
                var emptyLabel = new Label(I18n.Get("questLogEmptyOrNotAvailable"));
                emptyLabel.AddToClassList("bold24");
                emptyLabel.AddToClassList("muted");
                emptyLabel.style.unityTextAlign = TextAnchor.MiddleCenter;
                emptyLabel.style.marginTop = 40;
                questList.Add(emptyLabel);
            }
            else
            {
                foreach (var quest in quests)
                {
                    // Each item gets ClaimQuestReward as its claim callback.
                    var item = new QuestLogItem(questItemAsset.CloneTree(), quest, ClaimQuestReward);
                    questList.Add(item.Root);
                }
            }

            ShowContent();
        }

        /// <summary>
        /// Claims one quest's coins and shows the coin overlay; any failure is logged with the
        /// quest id and reported by an error toast.
        /// </summary>
        private async Task ClaimQuestReward(QuestData quest)
        {
            try
            {
                await questLogManager.ClaimQuest(quest.Id);

                var overlay = UitkScreensManager.Instance.InstantiateScreen<RewardOverlayScreen>();
                overlay.SetCoins(quest.Title, quest.Coins, PublishClaimMessage);
                Screens.Push(overlay);
            }
            catch (Exception e)
            {
                Log.Error(e, "QuestLog claim action failed for quest {QuestId}", quest.Id);
                new Toast(I18n.Get("questLogFailedToClaimReward"), Sydenor.UI.Common.Styles.ToastStyle.Error).Show();
            }
        }

        private void PreviewReward()
        {
            if (rewardPart == null)
                return;

            var address = new AvatarPreviewScreenAddress();
            // The pushed screen is cast to AvatarPreviewScreen and given only the reward part to
            // preview.
            var screen = (AvatarPreviewScreen)Screens.Push(address);
            screen.Controller.LoadWithPreviewParts(new List<AvatarPartItem> { rewardPart });
        }

        private async Task ClaimMainRewardAsync()
        {
            if (rewardPart == null || string.IsNullOrEmpty(mainRewardQuestId))
                return;

            try
            {
                await questLogManager.ClaimQuest(mainRewardQuestId);
                // The avatar info manager is cleared after the claim succeeds, before the overlay
                // is shown.
                await avatarInfoManager.ClearAsync();

                var overlay = UitkScreensManager.Instance.InstantiateScreen<RewardOverlayScreen>();
                overlay.SetItem(I18n.Get("questLogTileTitle"), rewardPart.PromoImageUrl, rewardPart.Title, PublishClaimMessage);
                Screens.Push(overlay);

                // Reloads with reload true so the content view stays up while the reward box
                // refreshes to its claimed state.
                cts?.Cancel();
                cts = new CancellationTokenSource();
                LoadContent(cts.Token, reload: true).AsyncCall(null, null, nameof(ClaimMainRewardAsync));
            }
            catch (Exception e)
            {
                Log.Error(e, "QuestLog main reward claim failed for quest {QuestId}", mainRewardQuestId);
                new Toast(I18n.Get("questLogFailedToClaimReward"), Sydenor.UI.Common.Styles.ToastStyle.Error).Show();
            }
        }

        private void PublishClaimMessage()
        {
            messenger.PublishOnUIThread(new QuestClaimedMessage());
        }

        /// <summary>
        /// Each of the three Show methods leaves exactly one view displayed; SetUpNavigation
        /// chooses its branch from these display flags.
        /// </summary>
        public void ShowError()
        {
            content.SetDisplay(false);
            error.SetDisplay(true);
            loading.SetDisplay(false);
            ReScan();
        }

        private void ShowLoading()
        {
            content.SetDisplay(false);
            error.SetDisplay(false);
            loading.SetDisplay(true);
            ReScan();
        }

        private void ShowContent()
        {
            content.SetDisplay(true);
            error.SetDisplay(false);
            loading.SetDisplay(false);
            ReScan();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // While loading, only the status bar and content menu link to each other.
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, default, default, contentMenu.Root, default);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar);
                navigation.Default = contentMenu;
            }
            else if (error.GetDisplay())
            {
                // On the error view, Try again sits below the status bar and right of the content
                // menu and gets default focus.
                statusBar.NestedNavigation(navigation, default, tryAgainButton, contentMenu.Root, default);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(tryAgainButton));

                tryAgainButton.Navigation(navigation).Up(statusBar.Root).Left(contentMenu.Root);

                navigation.Default = tryAgainButton;
            }
            else
            {
                // On the content view, the reward buttons sit below the status bar, and Down from
                // them leads into the quest list.
                statusBar.NestedNavigation(navigation, default, rewardBox.Or(questList), contentMenu, default);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(content));

                previewButton.Navigation(navigation)
                    .Up(statusBar)
                    .Left(contentMenu)
                    .Down(questList)
                    .Right(claimButton);

                claimButton.Navigation(navigation)
                    .Up(statusBar)
                    .Left(previewButton)
                    .Down(questList);

                // Buttons of all quest cards are flattened into one array, so Up and Down from a
                // card button move across buttons of every card, while cards move among cards.
                var itemElements = questList.Query(className: "goal-item").ToList();
                var items = itemElements
                    .Select(x => (x, x.Query<Button>().ToList().ToArray()))
                    .SelectMany(x => x.Item2)
                    .ToArray();

                foreach (var (card, cardButtons) in itemElements.Select(x => (x, x.Query<Button>().ToList().ToArray())))
                {
                    // Up from a card falls through to the reward box and then the status bar when
                    // no card lies above.
                    card.Navigation(navigation)
                        .Up(itemElements, rewardBox, statusBar)
                        .Left(contentMenu)
                        .Right(cardButtons)
                        .Down(itemElements);

                    foreach (var cardButton in cardButtons)
                    {
                        // Left and Right both return to the button's own card.
                        cardButton.Navigation(navigation)
                            .Up(items, rewardBox, statusBar)
                            .Left(card)
                            .Right(card)
                            .Down(items);
                    }
                }

                // Default focus goes to the reward box, combined with the content menu through Or.
                navigation.Default = rewardBox.Or(contentMenu);
            }
        }

        void IAddressableScreen.SetAddress(IScreenAddress address)
        {
            Address = address;
            // Analytics data is built from the same address the screen was given.
            ScreenAnalytics = new Sydenor.Backend.AnalyticsNew.Common.AddressableScreenAnalyticsData(address);
        }

        void IAddressableScreen.RequestContainerUpdate()
        {
            cts?.Cancel();
            cts = new CancellationTokenSource();
            // Container updates reload with reload true, so the visible content stays until new
            // data arrives.
            LoadContent(cts.Token, reload: true).AsyncCall(null, null, nameof(IAddressableScreen.RequestContainerUpdate));
        }
    }
}
