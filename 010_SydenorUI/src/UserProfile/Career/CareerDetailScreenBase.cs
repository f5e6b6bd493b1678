/*
 * Builds a vertically scrolling career detail screen with a header row, a description, a row with
 * the current level, the distribution graph and lifetime experience, and a labelled career
 * timeline. Awake attaches a CareerDetailScreenController. That controller pushes data in through
 * the public Set methods, and each setter forwards to one child view. Initialize must run before
 * those setters, because they dereference the child views it creates. LayoutChildren stacks the
 * children from the top by carrying a running y value. It then sizes the scroll content to end
 * below the timeline. Loading timeline data or changing its items requests a new layout, and
 * subclasses can hook the item-change callback.
 */
using System;
using PeldaRia.UI;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UserProfile.Career.Timeline;
using Sydenor.UI.Workout.Common;
using UnityEngine;
using Sydenor.Backend.Career.CareerInfo;
using Sydenor.Backend.Career.Levels;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.Common.Consts;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;

namespace Sydenor.UI.UserProfile.Career
{
    public abstract class CareerDetailScreenBase : BaseWorkoutScreen, 
        IScaling<DashboardScaling>
    {
        /// <summary>
        /// Holds the attached controller; the more-info click awaits its redirect.
        /// </summary>
        private CareerDetailScreenController controller;
        
        private UIScrollView contentScrollView;

        private UILabel titleLabel;
        private UILabel descriptionLabel;
        
        protected CurrentCareerLevelView CareerLevelView;
        protected CareerDistributionView DistributionView;
        protected LifetimeExperienceView LifetimeExperienceView;

        private UILabel timelineLabel;
        
        protected UIIconButton BackButton;
        protected UIButton MoreInfoButton;

        protected CareerTimelineView CareerTimelineView;
        public override string DisplayName => I18n.Other.Get("myCareer");

        #region IScaling
        /// <summary>
        /// The interface is implemented explicitly, so this member can only be reached through an
        /// IScaling reference.
        /// </summary>
        Vector2Int? IScaling.MinimumReferenceResolution => new Vector2Int(1300, 810);
        #endregion
        
        #region Initialization methods

        protected override void Awake()
        {
            base.Awake();

            // The controller finds this screen through GetComponent in its own Awake, so it has to
            // be attached alongside it.
            controller = AddComponent<CareerDetailScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            CloseOnEscape = true;

            contentScrollView = ScrollViewFactory.Create(transform);
            contentScrollView.name = "contentScrollView";
            contentScrollView.Horizontal = false;
            // Horizontal scrolling is off and the vertical bar is removed, so content scrolls only
            // vertically and shows no scroll bar.
            Destroy(contentScrollView.VerticalScrollBar.gameObject);

            BackButton = ButtonFactory.CreateIconButton(contentScrollView.Content.transform,
                Resources.Load<Sprite>(BackButtonPath));
            BackButton.name = "BackButton";
            BackButton.OnClick.AddListener((Close));
            
            titleLabel = LabelFactory.Design3.Create(contentScrollView.Content.transform, "titleLabel",
                LabelStyles.Display84, Color.white,
                I18n.Other.Get("myCareer").ToUpper());
            titleLabel.Alignment = TextAnchor.MiddleLeft;
            
            descriptionLabel = LabelFactory.Design3.Create(contentScrollView.Content.transform, "descriptionLabel",
                LabelStyles.Text20Bold, Colors.Design3.Text.Muted,
                I18n.Other.Get("careerDescription"));
            descriptionLabel.Alignment = TextAnchor.MiddleLeft;
            
            // Where an external browser is available, the button shows a new-window icon on the
            // right and opens the career info page. Otherwise it is built without an icon sprite
            // and made non-interactable, so it stays visible only as a label. MoreInfoButton is
            // non-null on both paths, and the desktop navigation relies on that.
            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                MoreInfoButton = ButtonFactory.Workouts.CreateBlack(contentScrollView.Content.transform, I18n.Other.Get("moreInfoAtSydenor"),
                    Resources.Load<Sprite>("Images/Design3/icon-new-window"), 
                    ButtonSize.Plain, 
                    ButtonFactory.Workouts.ButtonStyle.Plain, 
                    IconPosition.Right);
                MoreInfoButton.GetAnalytics().Init("CareerDetail_MoreInfoButton", "CareerDetailScreen_MoreInfoButton");
                MoreInfoButton.OnClick.AddListener(OnMoreInfoButtonClicked);
            }
            else
            {
                MoreInfoButton = ButtonFactory.Workouts.CreateBlack(contentScrollView.Content.transform, I18n.Other.Get("moreInfoAtSydenor"),
                    size: ButtonSize.Plain, 
                    style: ButtonFactory.Workouts.ButtonStyle.Plain, 
                    iconPosition: IconPosition.Left);
                MoreInfoButton.ButtonComponent.interactable = false;
            }
            
            MoreInfoButton.name = "MoreInfoButton";
            // This runs on both branches and draws the icon at half its native pixel size.
            MoreInfoButton.Image.Size = MoreInfoButton.Image.NativeSize / 2f;
            // The width is measured after the icon is resized, so the new icon size is included.
            MoreInfoButton.SetPreferredWidth();

            CareerLevelView = Create<CurrentCareerLevelView>(contentScrollView.Content.transform);
            CareerLevelView.name = "CareerLevelView";

            DistributionView = Create<CareerDistributionView>(contentScrollView.Content.transform);
            DistributionView.name = "DistributionView";
            
            LifetimeExperienceView = Create<LifetimeExperienceView>(contentScrollView.Content.transform);
            LifetimeExperienceView.name = "LifetimeExperienceView";
            
            timelineLabel = LabelFactory.Design3.Create(contentScrollView.Content.transform, "timelineLabel",
                LabelStyles.Uppercase24,
                Color.white,
                I18n.Other.Get("careerTimeline").ToUpper());
            timelineLabel.HorizontalOverflow = HorizontalWrapMode.Overflow;
            timelineLabel.VerticalOverflow = VerticalWrapMode.Overflow;
            timelineLabel.Alignment = TextAnchor.MiddleLeft;

            CareerTimelineView = Create<CareerTimelineView>(contentScrollView.Content.transform);
            // This assignment replaces any earlier handler. When timeline items change, the
            // overridable callback runs, which relayouts the screen and, on desktop, rebuilds
            // navigation.
            CareerTimelineView.ItemsChanged = OnTimelineViewItemsChanged;
        }
        #endregion

        #region Main methods

        /// <summary>
        /// levelNumber is the 1-based level shown in the level view. croppedLevelNum is that level
        /// clamped to the distribution length, and the graph uses it to pick the highlighted bar.
        /// completionDateUtc is null when the level has no history entry.
        /// </summary>
        public void SetCareerData(CareerMainLevelData currentMainLevel, int levelNumber, int croppedLevelNum, DateTime? completionDateUtc, int userExperiencePercentile)
        {
            CareerLevelView.Set(currentMainLevel.BadgeData.Url, currentMainLevel.Title.ToUpper(), levelNumber,
                currentMainLevel.GetColor(), completionDateUtc);
            
            DistributionView.SetUserCareerData(croppedLevelNum, currentMainLevel, userExperiencePercentile);
        }

        public void SetDistributionGraphData(float[] userLevelDistributionData)
        {
            DistributionView.SetStatisticalData(userLevelDistributionData);
        }

        public void SetLifetimeExperience(int value)
        {
            LifetimeExperienceView.Set(value);
        }

        /// <summary>
        /// The timeline's height decides the scroll content height, so a layout pass is requested
        /// after new data arrives.
        /// </summary>
        public void SetCareerTimelineData(Backend.Career.CareerManager careerManager)
        {
            CareerTimelineView.SetTimelineData(careerManager);
            
            this.NeedsLayoutChildren = true;
        }
        
        #endregion

        #region Callbacks

        /// <summary>
        /// The previous interactable state is saved and the button is disabled, which blocks repeat
        /// clicks while the redirect is awaited. If the screen is destroyed during the await, the
        /// method returns without touching the button or the activity indicator.
        /// </summary>
        protected async void OnMoreInfoButtonClicked()
        {
            var interactable = MoreInfoButton.Interactable;
            MoreInfoButton.Interactable = false;
            ShowActivityIndicator();
            
            await controller.RedirectToCareerInfo();
            
            if (this.IsDestroyed())
            {
                return;
            }
            
            MoreInfoButton.Interactable = interactable;
            HideActivityIndicator();
        }

        /// <summary>
        /// Worked example for a width of 1300: the left margin is 160 and MoreInfoButton.Right is
        /// 1140. The header row is centred 120 below the content top. The timeline is 980 wide and
        /// centred at 650, so it spans 160 to 1140.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The scroll view fills the area below the top bar, and the top inset offsets it by
            // the same amount.
            contentScrollView.Size = new Vector2(Width, Height - topBar.Bottom);
            contentScrollView.Content.Width = Width;

            contentScrollView.Layout(0.5f, 0f, 0.5f, 0f, topInset: topBar.Bottom);

            // y is measured in scroll-content coordinates, starting at the content top.
            float y = 0f;
            
            BackButton.CenterX = 80f;
            BackButton.CenterY = y + 120f;
            
            MoreInfoButton.Right = Width - 160f;
            MoreInfoButton.CenterY = BackButton.CenterY;

            titleLabel.TrimSize();
            titleLabel.Left = 160f;
            titleLabel.CenterY = BackButton.CenterY;
            
            y = titleLabel.Bottom;
            descriptionLabel.TrimSize(FromReferenceWidth(784));
            descriptionLabel.Left = 160f;
            descriptionLabel.Top = y + 48f;
            
            y = descriptionLabel.Bottom;
            CareerLevelView.Width = FromReferenceWidth(784);
            CareerLevelView.Left = 160f;
            CareerLevelView.Top = y + 48f;
            
            // y advances only past the level view. The lifetime experience view and the
            // distribution view share its vertical centre, so all three sit in one row.
            y = CareerLevelView.Bottom;
            LifetimeExperienceView.Width = FromReferenceWidth(240);
            LifetimeExperienceView.CenterY = CareerLevelView.CenterY;
            LifetimeExperienceView.Right = Width - 160f;
            
            DistributionView.Width = FromReferenceWidth(512);
            // The distribution graph is centred in the gap between the level view's right edge and
            // the lifetime view's left edge. This needs both to be positioned first.
            DistributionView.CenterX = (CareerLevelView.Right + LifetimeExperienceView.Left) / 2;
            DistributionView.CenterY = CareerLevelView.CenterY;

            timelineLabel.TrimSize();
            timelineLabel.Position = new Vector2(160f, y + 48f);
            
            y = timelineLabel.Bottom;
            CareerTimelineView.Width = Width - 320f;
            CareerTimelineView.CenterX = Width / 2f;
            CareerTimelineView.Top = y + 40f;
            // The preferred height is taken only after the width is set.
            CareerTimelineView.SetPreferredHeight();
            
            
            // The content height is the timeline bottom plus 96 of padding, and this sets how far
            // the screen can scroll.
            contentScrollView.Content.Height = CareerTimelineView.Bottom + 96f;
        }
        
        /// <summary>
        /// Virtual so the desktop variant can also rebuild navigation when items change.
        /// </summary>
        protected virtual void OnTimelineViewItemsChanged()
        {
            NeedsLayoutChildren = true;
        }
        
        #endregion
    }
}
