/*
 * Builds the keyboard or controller focus graph for the desktop profile screen and rebuilds it
 * from scratch whenever the visible state changes. The rebuild runs on start, when the loading
 * indicator or error view is shown or hidden, when statistics data changes, and when the trophies
 * view reports that its show-more button was shown or hidden. A loading indicator takes priority
 * over an error view, and both take priority over the normal content graph. When the career
 * details node gains focus, the content scroll view jumps to the top.
 */
using Sydenor.UI.Common.Navigation;

namespace Sydenor.UI.UserProfile
{
    public class ProfileScreenDesktop : ProfileScreenBase
    {
        UINavigation navigation;
        /// <summary>
        /// Holds the career details node from the latest content-state rebuild and stays null until
        /// that branch has run once. The loading and error branches leave it unchanged.
        /// </summary>
        Node careerDetail;

        protected override void Initialize()
        {
            base.Initialize();

            navigation = AddComponent<UINavigation>();
            navigation.FocusChanged = NavigationFocusChanged;

            // The trophies view raises this only when its show-more button's visibility flips, so
            // the trophies node is added or dropped from the graph.
            trophiesView.NeedsNavigationUpdate += () =>
            {
                UpdateNavigation();
            };
        }

        void NavigationFocusChanged()
        {
            // Before the first content-state rebuild there is no career node to compare against.
            if (careerDetail is null) return;
            if (navigation.Selected == careerDetail)
            {
                ContentScrollView.ScrollToTop(animated: false);
            }
        }

        protected override void Start()
        {
            base.Start();
            // Builds the initial graph after the base start has set up the views that the graph
            // references.
            UpdateNavigation();
        }

        public override void ShowLoadingIndicator(string message = null, System.Action cancelAction = null)
        {
            base.ShowLoadingIndicator(message, cancelAction);
            UpdateNavigation();
        }

        public override void HideLoadingIndicator()
        {
            base.HideLoadingIndicator();
            UpdateNavigation();
        }

        protected override void ShowErrorView()
        {
            base.ShowErrorView();
            UpdateNavigation();
        }

        protected override void HideErrorView()
        {
            base.HideErrorView();
            UpdateNavigation();
        }

        protected override void OnUserStatisticsDataChanged()
        {
            base.OnUserStatisticsDataChanged();
            UpdateNavigation();
        }

        void UpdateNavigation()
        {
            // Clears every node and the selection first, so buttons from the previous state cannot
            // stay reachable.
            navigation.Clear();
            navigation.Deselect();

            // While loading, the cancel button is the only focusable node.
            if (loadingIndicatorView != null)
            {
                var cancelButton = navigation.Add(loadingIndicatorView.GetCancelButton().ButtonComponent);
                navigation.Default = cancelButton;
            }
            else if (ErrorView != null)
            {
                var backButton = navigation.Add(BackButton.ButtonComponent);
                var errorButton = navigation.Add(ErrorView.GetButton().ButtonComponent);

                // The links run both ways, so down or right from back reaches the error button,
                // and up or left returns.
                backButton.Down(errorButton).Right(errorButton);
                errorButton.Up(backButton).Left(backButton);

                navigation.Default = errorButton;
            }
            else
            {
                var backButton = navigation.Add(BackButton.ButtonComponent);
                topBar.SetNavigation(navigation, backButton);

                // My activities is optional, and a null node here is skipped by the `?.` and `??`
                // chains below.
                var myActivitiesButton = MyActivitiesButton != null ? navigation.Add(MyActivitiesButton.ButtonComponent) : null;
                var customizationButton = navigation.Add(AvatarView.AvatarCustomizationButton.ButtonComponent);
                careerDetail = navigation.Add(CareerView.DetailsButton.ButtonComponent);
                var achievementsButton = navigation.Add(AchievementsView.ShowAllButton.ButtonComponent);
                // Passes null while show-more is hidden, and the later chains treat trophiesButton
                // as possibly null.
                var trophiesButton = navigation.Add(trophiesView.ShowMoreButton.Active ? trophiesView.ShowMoreButton.ButtonComponent : null);
                var settingsBottomNodes = SettingsView.GetBorderNodes(navigation);
                var statsBottomNodes = StatisticsView.GetBorderNodes(navigation);

                // Settings' up target falls back in order: the statistics bottom border, trophies,
                // achievements, then career. For example, with no statistics border node and
                // trophies hidden, up goes to achievements.
                SettingsView.SetupNavigation(
                    navigation,
                    statsBottomNodes.Bottom ?? trophiesButton ?? achievementsButton ?? careerDetail,
                    down: null,
                    left: customizationButton);

                StatisticsView.SetupNavigation(
                    navigation,
                    trophiesButton ?? achievementsButton,
                    settingsBottomNodes.Top,
                    left: customizationButton);

                // Right from back goes to my activities when it exists, otherwise straight to
                // career details.
                backButton.Down(customizationButton).Right(myActivitiesButton ?? careerDetail);
                myActivitiesButton?.Down(careerDetail).Left(backButton);
                customizationButton.Up(backButton).Right(careerDetail);

                // Down skips any missing section, so with achievements and trophies both absent it
                // lands on the statistics or settings top border.
                careerDetail.Up(myActivitiesButton).Left(backButton)
                    .Down(achievementsButton ?? trophiesButton ?? statsBottomNodes.Top ?? settingsBottomNodes.Top);

                achievementsButton?.Up(careerDetail)?.Left(customizationButton)?
                    .Down(trophiesButton ?? statsBottomNodes.Top ?? settingsBottomNodes.Top);

                trophiesButton?.Up(achievementsButton ?? careerDetail)?.Left(customizationButton)?
                    .Down(statsBottomNodes.Top ?? settingsBottomNodes.Top);

                // Focus starts on the back button in the content state.
                navigation.Default = backButton;
            }

            // Applies all the links above, so it must run after every direction has been set.
            navigation.UpdateTopology();
        }
    }
}
