/*
 * Builds the user profile screen, with a back button, title and avatar on the left and a
 * vertically scrolling column on the right holding experience, career, achievements, trophies,
 * statistics, personal records and settings views. Awake adds a ProfileScreenController,
 * Initialize creates the child views and wires their buttons to it, and the controller then pushes
 * data back through public setters such as SetUserName, SetCareer and SetAvatar. Loading and error
 * states come from the base loading indicator and an ErrorView created on demand, and
 * UpdateContentVisibility hides content while either is present. LayoutChildren positions
 * everything and moves the left column into the scroll content when the screen is too short to fit
 * the avatar.
 */
namespace Sydenor.UI.UserProfile
{
    using Sydenor.Backend.AnalyticsNew.Common;
    using Sydenor.Backend.Career.CareerInfo;
    using Sydenor.Backend.Career.Levels;
    using Sydenor.Backend.ContentProvider;
    using Sydenor.Backend.Translation;
    using Sydenor.UI.Achievement;
    using Sydenor.UI.Common.Buttons;
    using Sydenor.UI.Common.Consts;
    using Sydenor.UI.Common.Content.Screens;
    using Sydenor.UI.Common.Factories;
    using Sydenor.UI.Common.ScreenSystem;
    using Sydenor.UI.Common.Styles;
    using Sydenor.UI.Sys.RemoteAnalytics;
    using Sydenor.UI.UserProfile.Career;
    using Sydenor.UI.UserProfile.Info;
    using Sydenor.UI.UserProfile.PersonalRecords;
    using Sydenor.UI.UserProfile.Settings;
    using Sydenor.UI.UserProfile.Statistics;
    using Sydenor.UI.Workout.Common;
    using global::PeldaRia.Analytics;
    using global::PeldaRia.UI;
    using System;
    using System.Threading.Tasks;
    using UnityEngine;

    /// <summary>
    /// Layout sizes are given at a reference width and converted with FromReferenceWidth, so the
    /// two column widths below scale with the screen.
    /// </summary>
    public class ProfileScreenBase : BaseWorkoutScreen, IAddressableScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// The target size of the left column (<see cref="AvatarView"/> and <see cref="titleLabel"/>).
        /// </summary>
        private const int LeftColumnReferenceWidth = 544;

        /// <summary>
        /// The target size of the right column (<see cref="CareerView"/>, <see cref="AchievementsView"/> and <see cref="trophiesView"/>).
        /// </summary>
        private const int RightColumnReferenceWidth = 976;

        private IViewAnalyticDataFactory viewAnalyticDataFactory;
        /// <summary>
        /// Built from the screen address in SetAddress and returned by AnalyticPath, so it stays
        /// null until an address has been set.
        /// </summary>
        private IAddressableViewAnalyticsData analyticsData;

        private UILabel titleLabel;
        private ExperienceInfoView experienceInfoView;

        /// <summary>
        /// Added in Awake; Initialize hands its methods to the child views as callbacks, so it has
        /// to exist before Initialize runs.
        /// </summary>
        private ProfileScreenController controller;

        protected UIScrollView ContentScrollView;

        protected UIIconButton BackButton;
        protected SimpleButton MyActivitiesButton;
        protected AvatarView AvatarView;
        protected CareerView CareerView;
        protected AchievementsView AchievementsView;
        protected TrophiesView trophiesView;
        protected SettingsView SettingsView;
        protected PersonalRecordsView PersonalRecordsView;
        protected StatisticsView StatisticsView;

        protected ErrorView ErrorView;

        /// <summary>
        /// Set through SetScrollToStats and read only in OnUserStatisticsDataChanged, which clears
        /// it after the first scroll, so the screen scrolls to statistics at most once per request.
        /// </summary>
        private bool forceScrollToStatistics = false;

        Vector2Int? IScaling.MinimumReferenceResolution { get; } = new Vector2Int(1500, 800);

        public override string DisplayName => I18n.Other.Get("profileTitle", true).ToUpper();

        /// <summary>
        /// Lets the controller start trophy loading on this view.
        /// </summary>
        public TrophiesView Trophies => trophiesView;

        protected override void Awake()
        {
            base.Awake();

            // The controller finds this screen with GetComponent, so it has to be added to this
            // same object.
            this.controller = AddComponent<ProfileScreenController>();
            this.viewAnalyticDataFactory = Caliburn.Micro.IoC.Get<IViewAnalyticDataFactory>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Escape closes the screen, just like the back button wired below.
            CloseOnEscape = true;

            BackButton = ButtonFactory.CreateIconButton(transform, Resources.Load<Sprite>(BackButtonPath));
            BackButton.name = "BackButton";
            BackButton.OnClick.AddListener(Close);

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Display72, Colors.Design3.Text.Default);
            titleLabel.EnableWordWrapping = false;
            // Long user names are cut off on one line rather than wrapped; LayoutChildren gives
            // the label the left column width.
            titleLabel.OverflowMode = TMPro.TextOverflowModes.Truncate;

            AvatarView = Create<AvatarView>(transform);
            AvatarView.AvatarCustomizationButtonClicked = this.controller.ShowAppearanceSettings;

            ContentScrollView = ScrollViewFactory.Create(transform);
            ContentScrollView.name = nameof(ContentScrollView);
            ContentScrollView.Horizontal = false;
            // The vertical scroll bar object is destroyed, so content scrolls without a visible
            // bar.
            Destroy(ContentScrollView.VerticalScrollBar.gameObject);

            // The button is created only on platforms that can open an external browser, so
            // MyActivitiesButton can stay null and LayoutChildren checks it before use.
            if (Sydenor.Backend.Settings.AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                MyActivitiesButton = ButtonFactory.Design3.Create(ContentScrollView.Content.transform, "MyActivitiesButton", ButtonStyles.Tertiary.XLargeHyperlink, I18n.Other.Get("profileMyActivities", true), Resources.Load<Sprite>("Images/Design3/icon-new-window"), action: OnMyActivitiesButtonClicked);
                MyActivitiesButton.GetAnalytics().Init("Profile_MyActivitiesButton", "ProfileScreen_MyActivitiesButton");
            }

            // These views are parented to the scroll content, so their positions in LayoutChildren
            // are relative to the content, not to the screen.
            experienceInfoView = Create<ExperienceInfoView>(ContentScrollView.Content.transform);
            experienceInfoView.SetTitle(I18n.Other.Get("lifetimeExperience", true));

            CareerView = Create<CareerView>(ContentScrollView.Content.transform);
            CareerView.CareerDetailAction = this.controller.ShowCareerDetail;

            AchievementsView = Create<AchievementsView>(ContentScrollView.Content.transform);
            AchievementsView.ShowAllButton.Action += controller.ShowAchievementsDetail;

            trophiesView = Create<TrophiesView>(ContentScrollView.Content.transform);
            trophiesView.ShowMoreButton.Action += controller.ShowTrophiesDetail;
            // A trophies layout change only sets NeedsLayoutChildren, so the relayout is deferred
            // rather than run immediately.
            trophiesView.NeedsLayoutChange += () => NeedsLayoutChildren = true;

            SettingsView = Create<SettingsView>(ContentScrollView.Content.transform);
            PersonalRecordsView = Create<PersonalRecordsView>(ContentScrollView.Content.transform, name: nameof(PersonalRecordsView));
            PersonalRecordsView.NeedsLayoutChildrenInParent = () => NeedsLayoutChildren = true;
            StatisticsView = Create<StatisticsView>(ContentScrollView.Content.transform, name: nameof(StatisticsView));
            // Statistics data changes go through OnUserStatisticsDataChanged, which also handles
            // the pending scroll request.
            StatisticsView.DataChanged = OnUserStatisticsDataChanged;
        }

        public void SetScrollToStats(bool scrollToStatistiscs)
        {
            this.forceScrollToStatistics = scrollToStatistiscs;
        }

        /// <summary>
        /// Runs layout right away so StatisticsView already has its final position when
        /// EnsureVisible scrolls to it; the scroll margin is -220 on ProfileScreenDesktop and -500
        /// otherwise.
        /// </summary>
        protected virtual void OnUserStatisticsDataChanged()
        {
            LayoutChildren();

            if (forceScrollToStatistics)
            {
                ContentScrollView.EnsureVisibleVerticalMargins = new Vector2(0, this is ProfileScreenDesktop ? -220 : -500);
                ContentScrollView.EnsureVisible(StatisticsView);
                forceScrollToStatistics = false;
            }
        }

        public void SetUserName(string userName)
        {
            titleLabel.Text = userName;
            // A new name changes the title size, so layout is requested to retrim the label.
            NeedsLayoutChildren = true;
        }

        public void SetExperience(int experience)
        {
            experienceInfoView.SetExperience(experience);
        }

        /// <summary>
        /// Missing career info or current level shows the error view and leaves the career view as
        /// it was; with a null next level the view switches to last-level mode instead of showing
        /// progress.
        /// </summary>
        public void SetCareer(CareerInfoData careerInfo, CareerLevelData currentLevel, CareerLevelData nextLevel)
        {
            if (careerInfo is null || currentLevel is null)
            {
                ShowErrorView();
                return;
            }
            HideErrorView();

            SetExperience(careerInfo.ExperienceOverall);
            CareerView.SetCurrentMainLevelImage(currentLevel.BadgeData.Url);
            CareerView.SetCurrentMainLevelExperience(currentLevel.Experience);

            if (nextLevel is not null)
            {
                int experienceToNextLevel = nextLevel.Experience - careerInfo.ExperienceOverall;
                // The remaining-experience label is not updated when exactly zero experience
                // remains.
                if (experienceToNextLevel != 0)
                {
                    CareerView.SetExperienceToNextLevel(experienceToNextLevel);
                }

                // The float cast avoids integer division; e.g. current level 1000, next 2000,
                // overall 1500 gives 500 remaining and progress 1 - 500 / 1000 = 0.5.
                float progress = 1 - experienceToNextLevel / (nextLevel.Experience - (float)currentLevel.Experience);
                CareerView.SetCareerProgress(progress);

                CareerView.SetNextMainLevelImage(nextLevel.BadgeData.Url);
                CareerView.SetNextMainLevelExperience(nextLevel.Experience);

                CareerView.SetLastMainLevelMode(false);
            }
            else
            {
                CareerView.SetLastMainLevelMode(true);
            }
        }

        public async Task SetAvatar(Sydenor.Backend.Avatar.Model.UserAvatarSetup setup)
        {
            // Completes once AvatarView.SetupModel finishes, so callers that await it know the
            // avatar model is set up.
            await AvatarView.SetupModel(setup);
        }

        public void SetError()
        {
            ShowErrorView();
        }

        public override void ShowLoadingIndicator(string message = null, Action cancelAction = null)
        {
            base.ShowLoadingIndicator(message, cancelAction);
            // Visibility is recomputed after the base call because UpdateContentVisibility reads
            // loadingIndicatorView, which the base call changes.
            UpdateContentVisibility();
        }

        public override void HideLoadingIndicator()
        {
            base.HideLoadingIndicator();
            UpdateContentVisibility();
        }

        /// <summary>
        /// Disables the button and shows the activity indicator for the whole redirect, then
        /// restores the button's previous interactable state; if the screen was destroyed during
        /// the await it returns without touching the button or indicator.
        /// </summary>
        protected async void OnMyActivitiesButtonClicked()
        {
            bool interactable = MyActivitiesButton.Interactable;
            MyActivitiesButton.Interactable = false;
            ShowActivityIndicator();
            await controller.RedirectToMyActivities();
            if (IsDestroyed())
            {
                return;
            }
            MyActivitiesButton.Interactable = interactable;
            HideActivityIndicator();
        }

        /// <summary>
        /// Only one error view exists at a time; its button removes it and asks the controller to
        /// reload, which shows the loading indicator again.
        /// </summary>
        protected virtual void ShowErrorView()
        {
            if (ErrorView != null)
            {
                return;
            }
            ErrorView = Create<ErrorView>(transform);
            ErrorView.SetButtonAction(() => {
                HideErrorView();
                controller.RetryLoad();
            });
            ErrorView.TrimSize();
            UpdateContentVisibility();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Visibility and layout are refreshed even when there was no error view to remove, because
        /// SetCareer calls this on every successful update.
        /// </summary>
        protected virtual void HideErrorView()
        {
            if (ErrorView != null)
            {
                Destroy(ErrorView.gameObject);
                ErrorView = null;
            }
            UpdateContentVisibility();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The loading indicator hides everything, including the back button and title, while the
        /// error view hides only the avatar and scroll content, so the back button and title stay
        /// visible with an error.
        /// </summary>
        private void UpdateContentVisibility()
        {
            bool showLoading = loadingIndicatorView != null;
            BackButton.Hidden = showLoading;
            titleLabel.Hidden = showLoading;

            bool hideContent = loadingIndicatorView != null || ErrorView != null;
            AvatarView.Hidden = hideContent;
            ContentScrollView.Hidden = hideContent;
        }

        /// <summary>
        /// Lays out a left column of 544 and a right column of 976 reference units below the top
        /// bar; the content views are stacked in a fixed order with gaps of 48 or 80, and the
        /// lowest visible bottom plus 80 becomes the scroll content height.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float topBarbaseHeight = 0;
            if (topBar != null)
            {
                topBarbaseHeight = topBar.Bottom;
            }

            float leftColumnReferenceWidth = FromReferenceWidth(LeftColumnReferenceWidth);
            float rightColumnReferenceWidth = FromReferenceWidth(RightColumnReferenceWidth);

            float contentHeight = 0;
            // Null or hidden rects are skipped, so hidden views do not add to the scroll height.
            void CheckContentHeight(UIRect rect)
            {
                if (rect != null && !rect.Hidden)
                {
                    contentHeight = Mathf.Max(rect.Bottom, contentHeight);
                }
            }

            // The avatar height is derived from its width, e.g. at 544 reference units it is about
            // 544 / 0.7816092 ≈ 696, placed 160 from the left and 208 below the given top.
            void LayoutAvatarView(float top)
            {
                AvatarView.Width = leftColumnReferenceWidth;
                AvatarView.Height = AvatarView.Width / 0.7816092f;
                AvatarView.Left = 160;
                AvatarView.Top = top + 208;
            }

            // The avatar is first laid out under the screen root so its bottom can be compared
            // with the screen height.
            AvatarView.Parent = transform;
            LayoutAvatarView(topBarbaseHeight);

            // True when the screen is less than 24 taller than the avatar's bottom; the left
            // column then moves into the scroll content and scrolls with the rest.
            bool isUnderTop = Height < (AvatarView.Bottom + 24);

            ContentScrollView.Height = Height - topBarbaseHeight;
            ContentScrollView.Top = topBarbaseHeight;

            if (isUnderTop)
            {
                ContentScrollView.Width = Width;
                ContentScrollView.Left = 0;
                BackButton.Parent = ContentScrollView.Content.transform;
                titleLabel.Parent = ContentScrollView.Content.transform;
                AvatarView.Parent = ContentScrollView.Content.transform;
                // Reset to zero because the scroll view already starts at the top bar's bottom, so
                // children of its content need no top bar offset.
                topBarbaseHeight = 0;
            }
            else
            {
                // The right column plus a 160 margin, pinned to the right edge of the screen.
                ContentScrollView.Width = rightColumnReferenceWidth + 160;
                ContentScrollView.Right = Width;
                BackButton.Parent = transform;
                titleLabel.Parent = transform;
                AvatarView.Parent = transform;
            }

            // In the wide case the scroll width is exactly the column plus 160, so this is 0; in
            // the narrow case it is the full width minus the column and 160, which puts the
            // column's right edge 160 from the screen's right edge.
            float centeredLeft = ContentScrollView.Width - rightColumnReferenceWidth - 160;
            float titleBarHeight = topBarbaseHeight + 120;

            BackButton.CenterX = 80;
            BackButton.CenterY = titleBarHeight;

            titleLabel.TrimSize();
            titleLabel.Width = leftColumnReferenceWidth;
            titleLabel.Left = 160;
            titleLabel.CenterY = titleBarHeight;

            // Laid out again because the avatar's parent and topBarbaseHeight may both have
            // changed since the first pass.
            LayoutAvatarView(topBarbaseHeight);

            if (isUnderTop)
            {
                // The avatar adds to the scroll height only when it sits inside the scroll
                // content.
                CheckContentHeight(AvatarView);
            }

            if (MyActivitiesButton != null)
            {
                MyActivitiesButton.Right = ContentScrollView.Width - 160;
                // Subtracts the top bar height because the button lives in scroll content
                // coordinates; in the narrow case the value is already zero here.
                MyActivitiesButton.CenterY = titleBarHeight - topBarbaseHeight;
                CheckContentHeight(MyActivitiesButton);
            }

            // Aligns the first content view with the avatar top, converted into scroll content
            // coordinates.
            experienceInfoView.Top = AvatarView.Top - topBarbaseHeight;
            experienceInfoView.Left = centeredLeft;
            CheckContentHeight(experienceInfoView);

            CareerView.Width = rightColumnReferenceWidth;
            CareerView.Left = centeredLeft;
            CareerView.Top = experienceInfoView.Bottom + 48;
            CheckContentHeight(CareerView);

            AchievementsView.SetPreferredSize();
            AchievementsView.Width = rightColumnReferenceWidth;
            AchievementsView.Left = centeredLeft;
            AchievementsView.Top = CareerView.Bottom + 48;
            CheckContentHeight(AchievementsView);

            trophiesView.Width = rightColumnReferenceWidth;
            trophiesView.SetPreferredHeight();
            trophiesView.Left = centeredLeft;
            trophiesView.Top = AchievementsView.Bottom + 48;
            CheckContentHeight(trophiesView);

            StatisticsView.SetPreferredHeight();
            StatisticsView.Width = rightColumnReferenceWidth;
            StatisticsView.Left = centeredLeft;
            StatisticsView.Top = trophiesView.Bottom + 80;
            CheckContentHeight(StatisticsView);

            if (PersonalRecordsView != null)
            {
                PersonalRecordsView.Width = rightColumnReferenceWidth;
                PersonalRecordsView.Left = centeredLeft;
                PersonalRecordsView.Top = StatisticsView.Bottom;
                // The 80 gap is added only when personal records have height, so an empty view
                // leaves no gap above settings.
                if (PersonalRecordsView.Height > 0)
                {
                    PersonalRecordsView.Top += 80;
                }
                CheckContentHeight(PersonalRecordsView);
            }

            SettingsView.Width = rightColumnReferenceWidth;
            SettingsView.Left = centeredLeft;
            // Settings goes below personal records when that view exists, otherwise directly below
            // statistics.
            SettingsView.Top = (PersonalRecordsView == null ? StatisticsView.Bottom : PersonalRecordsView.Bottom) + 80;
            CheckContentHeight(SettingsView);

            // Adds 80 of bottom padding below the lowest visible view.
            ContentScrollView.Content.Height = contentHeight + 80;

            if (ErrorView != null)
            {
                // The error view is centered on the whole screen, not on the scroll content.
                ErrorView.Center = Size / 2;
            }
        }

        public IScreenAddress Address { get; private set; }
        /// <summary>
        /// The analytics data is built before the controller is notified, because the controller
        /// then sends a screen view using AnalyticPath.
        /// </summary>
        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            analyticsData = viewAnalyticDataFactory.ScreenAnalyticsData(Address);
            controller.OnAddressChanged();
        }

        public override IAddressableViewAnalyticsData AnalyticPath => analyticsData;

        void IAddressableScreen.RequestContainerUpdate()
        {
        }
    }
}
