/*
 * Overlay screen that shows a club challenge's rules and offers a way into club features. Awake
 * caches the current user's club id. LoadViews binds the elements and uses that id to choose both
 * the label and the destination of the go-to-club button. SetData, called by the owner, fills the
 * logo and four translated texts from the challenge numbers. The close button is also the top of
 * the focus chain, and focusing it scrolls the rules back to the top.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;
using Caliburn.Micro;
using Sydenor.Backend.User;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeRulesScreen : UitkScreen, IScaling<DashboardScaling>
    {
        #region Private elements

        private BasicRemoteImage logo;
        private ScrollView scrollView;

        private Button closeButton;
        private Button goToClubButton;

        private Label titleLabel;
        private Label lockDescriptionLabel;
        private Label finishDescriptionLabel;
        private Label trackDescriptionLabel;

        private VisualElement rulesList;
        private VisualElement lockContainer;
        private VisualElement finishContainer;
        private VisualElement trackContainer;

        #endregion

        #region Private fields

        private string userClubId;
        /// <summary>
        /// Fixed name under which this screen is reported to analytics.
        /// </summary>
        public override string AnalyticName => "club-challenge/rules-screen";

        #endregion

        #region Overrides

        protected override bool ApplySafeRightOffset => true;

        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            // The null-conditional chain yields null when there is no user or the user has no
            // club. The id is read only once, so the button reflects club membership as it was at
            // Awake.
            userClubId = IoC.Get<IUserProfileManager>().GetUser()?.Club?.Id;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            logo = root.AssertQ<BasicRemoteImage>("Logo");
            scrollView = root.AssertQ<ScrollView>("ScrollView");

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            // Returns the scroll view to its top whenever focus reaches the close button, for
            // example when moving Up out of a rule container.
            closeButton.RegisterCallback<FocusEvent>(_ => scrollView.scrollOffset = Vector2.zero);

            titleLabel = root.AssertQ<Label>("ClubChallengeRulesTitle");
            lockDescriptionLabel = root.AssertQ<Label>("LockDescription");
            finishDescriptionLabel = root.AssertQ<Label>("FinishDescription");
            trackDescriptionLabel = root.AssertQ<Label>("TrackDescription");

            rulesList = root.AssertQ("List");
            lockContainer = rulesList.AssertQ("LockContainer");
            finishContainer = rulesList.AssertQ("FinishDescriptionContainer");
            trackContainer = rulesList.AssertQ("TrackDescriptionContainer");

            goToClubButton = root.AssertQ<Button>("GoToClubButton");
            // A null or empty id selects the find-a-club text; otherwise the go-to-my-club text is
            // used.
            goToClubButton.text = I18n.Get(string.IsNullOrEmpty(userClubId) ? "ClubChallengeFindClubButton" : "ClubChallengeGoToMyClubButton");

            goToClubButton.Clicked(() =>
            {
                // Closes this overlay first, then opens either the club search or the user's club
                // detail, using the same empty-id test as the label.
                Close();

                if (string.IsNullOrEmpty(userClubId))
                {
                    Screens.NavigateTo(new SearchScreenAddress(Backend.Search.SearchScreenType.Club));
                }
                else
                {
                    Screens.NavigateTo(new ClubDetailScreenAddress(userClubId));
                }
            });
        }

        /// <summary>
        /// Example: with goalsCount 5, min 3 and max 2, the title and track texts get 5, the lock
        /// text gets 2 then 3, and the finish text gets only 2. The argument order must match the
        /// translation templates.
        /// </summary>
        public void SetData(string logoUrl, int goalsCount, int minCountOfItemsLockedToCompleteChallenge, int maxCountOfItemsLockedByUser)
        {
            logo.Url = logoUrl;

            titleLabel.text = I18n.Get("ClubChallengeRulesTitle", goalsCount);

            lockDescriptionLabel.text = I18n.Get("ClubChallengeLockDescription", maxCountOfItemsLockedByUser, minCountOfItemsLockedToCompleteChallenge);
            finishDescriptionLabel.text = I18n.Get("ClubChallengeFinishDescription", maxCountOfItemsLockedByUser);
            trackDescriptionLabel.text = I18n.Get("ClubChallengeTrackDescription", goalsCount);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            // Focus starts on the close button, which also resets the scroll position through its
            // focus callback.
            navigation.Default = closeButton;

            closeButton
               .Navigation(navigation)
               .Down(rulesList);

            lockContainer
               .Navigation(navigation)
               .Up(rulesList, closeButton)
               .Down(rulesList);

            finishContainer
               .Navigation(navigation)
               .Up(rulesList, closeButton)
               .Down(rulesList);

            trackContainer
               .Navigation(navigation)
               .Up(rulesList, closeButton)
               .Down(rulesList);

            // No Down target is set, so this button ends the chain.
            goToClubButton
               .Navigation(navigation)
               .Up(rulesList, closeButton);
        }

        #endregion
    }
}
