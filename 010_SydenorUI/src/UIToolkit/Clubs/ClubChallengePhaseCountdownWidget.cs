/*
 * Shows a club challenge's three steps (preparation, riding, finished) for the current user, and
 * picks one content section and the icon states from the challenge detail data. SetData works out
 * flags from the data, toggles style classes on the root, and caches the phase end date and route
 * counts in fields. It then calls SetIcons and SetPhaseContent. The content setters rebuild the
 * progress bars, wire the buttons and register countdown refreshes that read the cached end date.
 * The owner assigns the public delegates to handle button clicks, and calls SetData after
 * construction and again whenever the data changes.
 */
using System;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs {
    public class ClubChallengePhaseCountdownWidget : UitkTemplateScript
    {
        private readonly Image preparationIcon;
        private readonly Image ridingIcon;
        private readonly Image finishedIcon;
        
        private readonly VisualElement lockedProgressContainer;
        private readonly ProgressBar clubProgressBar;
        
        private readonly Label preparationCountdownLabel;
        private readonly Label preparationDescription;
        private readonly Label ridingCountdownLabel;
        private readonly VisualElement ridingProgressContainer;
        private readonly Label finishedCountdownLabel;
        private readonly Label finishedTitle;
        private readonly Label finishedDescription;
        
        private readonly VisualTreeAsset lockedProgressLabelAsset;
        private readonly VisualTreeAsset ridingProgressLabelAsset;
        
        /// <summary>
        /// Built once in the constructor and only given new data later, unlike the locked and
        /// riding progress labels, which are cloned again on every rebuild.
        /// </summary>
        private readonly PhaseCountdownWidgetProgressLabel clubCompletedRoutesProgressLabel;
        
        private readonly Button selectRoutesButton;
        private readonly Button confirmButton;
        private readonly Button preparationChatButton;
        
        private readonly Button rideNowButton;
        
        private readonly Button finishedChatButton;
        
        private readonly VisualElement startsInLabel;
        private readonly Label startsInText;
        
        /// <summary>
        /// Invoked through null-conditional wrappers, so a click does nothing while the delegate is
        /// unassigned.
        /// </summary>
        public Action SelectRoutesButtonAction;
        public Action ConfirmLockedRoutesButtonAction;
        
        /// <summary>
        /// Returns a Task so the ride button can await it. RideRoute substitutes a completed task
        /// when this is null.
        /// </summary>
        public Func<Task> RideNowButtonAction;
        
        /// <summary>
        /// The next four fields are cached by SetData and read later by the content setters and by
        /// the countdown callbacks, which run outside SetData.
        /// </summary>
        private int maxLockedRoutes;
        private int availableRoutes;
        private int challengeGoalsCount;
        private DateTime phaseEndDate;

        public ClubChallengePhaseCountdownWidget(VisualElement root) : base(root)
        {
            preparationIcon = root.AssertQ<Image>("PreparationIcon");
            ridingIcon = root.AssertQ<Image>("RidingIcon");
            finishedIcon = root.AssertQ<Image>("FinishedIcon");

            var preparationContent = root.AssertQ<VisualElement>("PreparationContent");
            preparationDescription = preparationContent.AssertQ<Label>("Description");
            preparationCountdownLabel = preparationContent.AssertQ<Label>("CountdownLabel");
         
            lockedProgressContainer = preparationContent.AssertQ<VisualElement>("LockedRoutesProgress");
            // Takes the template of the container's first child, so the markup must hold one
            // instance of the label template there. The container is cleared and rebuilt from this
            // asset later.
            lockedProgressLabelAsset = lockedProgressContainer[0].GetTemplate();
            
            selectRoutesButton = preparationContent.AssertQ<Button>("SelectRoutesButton");
            confirmButton = preparationContent.AssertQ<Button>("ConfirmButton");
            preparationChatButton = preparationContent.AssertQ<Button>("ChatButton");
            
            var ridingContent = root.AssertQ<VisualElement>("RidingContent");
            ridingCountdownLabel = ridingContent.AssertQ<Label>("CountdownLabel");
            ridingProgressContainer = ridingContent.AssertQ<VisualElement>("RoutesProgress");
            ridingProgressLabelAsset = ridingProgressContainer[0].GetTemplate();
            
            rideNowButton = ridingContent.AssertQ<Button>("RideNowButton");
            
            startsInLabel = ridingContent.AssertQ<VisualElement>("StartsInLabel");
            startsInText = startsInLabel.AssertQ<Label>("StartsInText");
            
            var finishedContent = root.AssertQ<VisualElement>("FinishedContent");
            finishedCountdownLabel = finishedContent.AssertQ<Label>("CountdownLabel");
            finishedTitle = finishedContent.AssertQ<Label>("Title");
            finishedDescription = finishedContent.AssertQ<Label>("Description");
            clubProgressBar = finishedContent.AssertQ<ProgressBar>("ProgressBar");
            clubCompletedRoutesProgressLabel = new PhaseCountdownWidgetProgressLabel(finishedContent.AssertQ("ProgressLabel"));
            finishedChatButton = finishedContent.AssertQ<Button>("ChatButton");
        }

        public void SetData(ClubData clubData, 
            ClubChallengeDetailData challengeDetailData, string currentUserId)
        {
            // Runs before any content setter registers its refresh. Each SetData call registers a
            // new set of refreshes for the section it picks.
            ClearRegisteredUpdateFuncs();
            
            // If the user has no entry, currentUserProgress stays null, and the property pattern
            // below treats that as not confirmed.
            challengeDetailData.MembersProgressDictionary.TryGetValue(currentUserId, out var currentUserProgress);
            
            var lockedRoutesConfirmed = currentUserProgress is { LockingCompleted: true };
            
            // For example, 10 goals with 10 completed gives true. The finished section repeats
            // this check against the cached goal count.
            var clubRoutesCompleted = 
                challengeDetailData.GoalsCompletedCount == challengeDetailData.GoalsCount;
            
            // True while any goal is still unlocked club-wide. With 10 goals and 10 locked it is
            // false.
            var routesAvailable = 
                challengeDetailData.GoalsCount - challengeDetailData.GoalsLockedCount > 0;
            
            // Requires at least one locked route, so a user with 0 locked and 0 completed is not
            // treated as done.
            var routesCompleted =
                challengeDetailData.UserGoalsLockedCount > 0 && 
                challengeDetailData.UserGoalsLockedCount == challengeDetailData.UserGoalsCompletedCount;
            
            // && binds tighter than ||, so this reads as Riding, or Preparation with locking
            // confirmed. It only drives the "riding" style class.
            var isRiding = challengeDetailData.Phase == ClubChallengePhase.Riding ||
                           challengeDetailData.Phase == ClubChallengePhase.Preparation &&
                           lockedRoutesConfirmed;

            // We want to show this state for the rest of RIDING_PHASE(not only the preparation part) too - when no routes are available for locking, but the user can still complete them.
            var showNoRoutesAvailableIfInPreparationPhase = challengeDetailData.Phase == ClubChallengePhase.Preparation && !routesAvailable && challengeDetailData.UserGoalsLockedCount == 0;
            // In riding, any user who locked nothing gets the no-routes state, whether or not
            // other goals remain unlocked.
            var showNoRoutesAvailableIfInRidingPhase = challengeDetailData.Phase == ClubChallengePhase.Riding && challengeDetailData.UserGoalsLockedCount == 0;
            var showNoRoutesAvailableClass = showNoRoutesAvailableIfInPreparationPhase || showNoRoutesAvailableIfInRidingPhase;
            
            Root.EnableInClassList("riding", isRiding);
            Root.EnableInClassList("no-routes-available", showNoRoutesAvailableClass);
            // Keyed to the user's own locked routes being done, not to club completion.
            Root.EnableInClassList("finished", routesCompleted);
            
            // Any phase other than these two falls back to AvailableTo. The same date feeds both
            // the "ends in" and the "starts in" countdowns.
            this.phaseEndDate = challengeDetailData.Phase switch
            {
                ClubChallengePhase.Preparation => challengeDetailData.PreparationPhaseAvailableTo,
                ClubChallengePhase.Riding => challengeDetailData.RidingPhaseAvailableTo,
                _ => challengeDetailData.AvailableTo
            };

            this.maxLockedRoutes = challengeDetailData.Rules.MaxCountOfItemsLockedByUser;
            // Can be zero. It limits the "pick more routes" count in the finished description.
            this.availableRoutes = challengeDetailData.GoalsCount - challengeDetailData.GoalsLockedCount;
            this.challengeGoalsCount = challengeDetailData.GoalsCount;
            
            SetIcons(challengeDetailData.Phase, challengeDetailData.UserGoalsLockedCount, lockedRoutesConfirmed,
                routesCompleted, clubRoutesCompleted);
            SetPhaseContent(clubData, challengeDetailData.Phase, challengeDetailData.UserGoalsLockedCount, 
                challengeDetailData.UserGoalsCompletedCount, challengeDetailData.GoalsCompletedCount,
                lockedRoutesConfirmed, routesAvailable, routesCompleted);
        }

        /// <summary>
        /// Only Preparation and Riding are handled. For any other phase the icons keep whatever the
        /// previous call set.
        /// </summary>
        private void SetIcons(ClubChallengePhase phase, int lockedRoutes, 
            bool lockedRoutesConfirmed, bool routesCompleted, bool challengeCompleted)
        {
            switch (phase)
            {
                case ClubChallengePhase.Preparation:
                {
                    // Confirmed locking marks preparation as done and the riding step as current,
                    // even before the riding phase starts.
                    if (lockedRoutesConfirmed)
                    {
                        preparationIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-yes-circle");
                        preparationIcon.tintColor = Colors.Design3.Text.Positive;

                        ridingIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-check-selected");
                        ridingIcon.tintColor = Colors.Design3.Text.Default;
                    }
                    else
                    {
                        preparationIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-check-selected");
                        preparationIcon.tintColor = Colors.Design3.Text.Default;
                        
                        ridingIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-check-empty");
                        ridingIcon.tintColor = Colors.Design3.Text.Subtle;
                    }

                    finishedIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-check-empty");
                    finishedIcon.tintColor = Colors.Design3.Text.Subtle;
                    break;
                }
                case ClubChallengePhase.Riding:
                {
                    // Preparation shows as done only if the user locked at least one route.
                    // Otherwise it shows as skipped.
                    preparationIcon.vectorImage = lockedRoutes > 0
                        ? Resources.Load<VectorImage>("Images/Vector/icon-yes-circle")
                        : Resources.Load<VectorImage>("Images/Vector/icon-minus-circle-outline");
                    preparationIcon.tintColor = lockedRoutes > 0
                        ? Colors.Design3.Text.Positive
                        : Colors.Design3.Text.Subtle;

                    // Club-wide completion takes priority over the user's own state, so both later
                    // steps show as done.
                    if (challengeCompleted)
                    {
                        ridingIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-yes-circle");
                        ridingIcon.tintColor = Colors.Design3.Text.Positive;

                        finishedIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-yes-circle");
                        finishedIcon.tintColor = Colors.Design3.Text.Positive;
                    }
                    else if (lockedRoutes == 0)
                    {
                        // A user with no locked routes skips riding, and the finished step becomes
                        // the current one.
                        ridingIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-minus-circle-outline");
                        ridingIcon.tintColor = Colors.Design3.Text.Subtle;

                        finishedIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-check-selected");
                        finishedIcon.tintColor = Colors.Design3.Text.Default;
                    }
                    else if (!routesCompleted)
                    {
                        ridingIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-check-selected");
                        ridingIcon.tintColor = Colors.Design3.Text.Default;

                        finishedIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-check-empty");
                        finishedIcon.tintColor = Colors.Design3.Text.Subtle;
                    }
                    else
                    {
                        // The user has completed every route they locked, but the club has not
                        // finished yet.
                        ridingIcon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-yes-circle");
                        ridingIcon.tintColor = Colors.Design3.Text.Positive;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Picks exactly one section for Preparation or Riding. Any other phase changes no content.
        /// </summary>
        private void SetPhaseContent(ClubData clubData, ClubChallengePhase phase, int lockedRoutes, 
            int completedRoutes, int clubCompletedRoutes,  
            bool lockedRoutesConfirmed, bool routesAvailable, bool routesCompleted)
        {
            switch (phase)
            {
                case ClubChallengePhase.Preparation:
                {
                    // A confirmed user with zero locked routes still sees the preparation section.
                    if (lockedRoutesConfirmed && lockedRoutes > 0)
                        SetRidingContent(phase, lockedRoutes, completedRoutes);
                    else
                        SetPreparationContent(clubData, lockedRoutes, routesAvailable);
                    break;
                }
                case ClubChallengePhase.Riding:
                {
                    // Riding with unfinished own routes shows the riding bars. A user who is done,
                    // or who locked nothing, sees the finished section. For example, locked 3 and
                    // completed 1 gives the riding section.
                    if (!routesCompleted && lockedRoutes > 0)
                        SetRidingContent(phase, lockedRoutes, completedRoutes);
                    else
                        SetFinishedContent(clubData, clubCompletedRoutes, lockedRoutes, routesCompleted);
                    break;
                }
            }
        }

        private void SetPreparationContent(ClubData clubData, int lockedRoutes, bool routesAvailable)
        {
            // Fills the label now, and the registered callback refreshes it every minute while it
            // counts down.
            UpdatePreparationCountdownLabel();
            RegisterUpdateFunc(UpdatePreparationCountdownLabel, TimeSpan.FromMinutes(1));
            
            preparationDescription.text = 
                routesAvailable || lockedRoutes > 0 
                    ? I18n.Get("ClubChallengePhaseWidgetPreparationDescription", maxLockedRoutes)
                    : I18n.Get("ClubChallengePhaseWidgetPreparationNoRoutesAvailable", challengeGoalsCount);

            // Draws one bar per lockable slot and fills those already locked. With max 3 and
            // locked 2, the bars are full, full, empty and the label reads 2 /3.
            if (routesAvailable || lockedRoutes > 0)
            {
                lockedProgressContainer.Clear();
                for (var i = 0; i < maxLockedRoutes; i++)
                {
                    var value = lockedRoutes > i ? 1 : 0;
                    AddProgressBar(value, lockedProgressContainer);
                }
                AddProgressLabel(lockedProgressLabelAsset, lockedProgressContainer, 
                    maxLockedRoutes.ToString(), lockedRoutes.ToString(), "Images/Vector/icon-route");

                selectRoutesButton.Clicked(ShowRoutesSection);
                // Confirming only makes sense once at least one route is locked.
                confirmButton.SetDisplay(lockedRoutes > 0);
                confirmButton.Clicked(ConfirmLockedRoutes);
            }
            else
            {
                // With nothing to lock and nothing locked, the chat button is the only action
                // wired.
                preparationChatButton.Clicked(()=> OpenChat(clubData));
            }
        }

        /// <summary>
        /// Also used during preparation for users who confirmed early. The section then shows
        /// "coming next" and a starts-in countdown instead of the ride button.
        /// </summary>
        private void SetRidingContent(ClubChallengePhase phase, int lockedRoutes, int completedRoutes)
        {
            if (phase == ClubChallengePhase.Riding)
            {
                UpdateRidingCountdownLabel();
                RegisterUpdateFunc(UpdateRidingCountdownLabel, TimeSpan.FromMinutes(1));
            }
            else
            {
                ridingCountdownLabel.text = I18n.Get("ClubChallengePhaseWidgetComingNext").ToUpper();
            }
            
            rideNowButton.SetDisplay(phase == ClubChallengePhase.Riding);
            startsInLabel.SetDisplay(phase != ClubChallengePhase.Riding);

            if (phase == ClubChallengePhase.Riding)
                rideNowButton.AsyncClicked(RideRoute);
            else
            {
                // During preparation, phaseEndDate holds PreparationPhaseAvailableTo, so this
                // counts down to the start of riding.
                UpdateStartsInLabel();
                RegisterUpdateFunc(UpdateStartsInLabel, TimeSpan.FromMinutes(1));
            }
            
            ridingProgressContainer.Clear();
            // Draws one bar per locked route and fills one per completed route. With locked 3 and
            // completed 1, the bars are full, empty, empty and the label reads 1 /3.
            for (var i = 0; i < lockedRoutes; i++)
            {
                var value = completedRoutes > i ? 1 : 0;
                AddProgressBar(value, ridingProgressContainer);
            }
            AddProgressLabel(ridingProgressLabelAsset, ridingProgressContainer, 
                lockedRoutes.ToString(), completedRoutes.ToString(), "Images/Vector/icon-yes-circle");
        }

        private void SetFinishedContent(ClubData clubData, int clubCompletedRoutes, int lockedRoutes, bool lockedRoutesCompleted)
        {
            // Worked out again here from the club-wide completed count and the cached goal count,
            // instead of being passed in.
            var challengeCompleted = clubCompletedRoutes == challengeGoalsCount;

            UpdateFinishedCountdownLabel();
            RegisterUpdateFunc(UpdateFinishedCountdownLabel, TimeSpan.FromMinutes(1));

            // The title follows this priority: club completed, then the user's own routes
            // completed, then the default finished title.
            finishedTitle.text = challengeCompleted
                ? I18n.Get("ClubChallengePhaseWidgetFinishedCompletedTitle")
                : I18n.Get(lockedRoutesCompleted
                    ? "ClubChallengePhaseWidgetMotivateOthersTitle"
                    : "ClubChallengePhaseWidgetFinishedTitle");
            // For example, with max 3, locked 1 and 5 available, Min(2, 5) = 2 routes are offered.
            // With locked equal to max, or nothing available, the all-routes text shows instead.
            finishedDescription.text = challengeCompleted
                ? I18n.Get("ClubChallengePhaseWidgetFinishedCompletedDescription", challengeGoalsCount)
                : lockedRoutes == maxLockedRoutes || availableRoutes == 0 
                    ? I18n.Get("ClubChallengePhaseWidgetAllRoutesFinished", challengeGoalsCount)
                    :I18n.Get("ClubChallengePhaseWidgetFinishedDescription", 
                        Mathf.Min(maxLockedRoutes - lockedRoutes, availableRoutes), challengeGoalsCount);
            
            // The high value is set before the value, so the bar's range is the whole challenge.
            clubProgressBar.highValue = challengeGoalsCount;
            clubProgressBar.value = clubCompletedRoutes;

            // The accent colour marks club completion on the progress label.
            var progressLabelTextColor = challengeCompleted 
                ? Colors.Design3.Text.Accent 
                : Colors.Design3.Text.Default; 
            
            clubCompletedRoutesProgressLabel.SetData(clubCompletedRoutes.ToString(), 
                $"/{challengeGoalsCount}", "Images/Vector/icon-yes-circle", progressLabelTextColor);
            
            finishedChatButton.text = challengeCompleted
                ? I18n.Get("ClubChallengePhaseWidgetFinishedCompletedChatButton").ToUpper()
                : I18n.Get("ClubChallengeOpenChatButton").ToUpper();
            
            // The chat button is wired with the club from this SetData call.
            finishedChatButton.Clicked(()=> OpenChat(clubData));
        }

        private void UpdatePreparationCountdownLabel()
        {
            preparationCountdownLabel.text = GetPhaseEndDateText().ToUpper();
        }
        
        private void UpdateRidingCountdownLabel()
        {
            ridingCountdownLabel.text = GetPhaseEndDateText().ToUpper();
        }
        
        private void UpdateFinishedCountdownLabel()
        {
            finishedCountdownLabel.text = GetPhaseEndDateText().ToUpper();
        }

        private string GetPhaseEndDateText()
        {
            // DateTime subtraction ignores Kind, so phaseEndDate must be in UTC for this
            // difference to be right.
            var now = DateTime.UtcNow;
            return I18n.Get("ClubChallengePhaseWidgetEndsInLabel", 
                TimeTextHelper.AbbreviateToDaysHoursOrMinutes(phaseEndDate-now));
        }
        
        private void UpdateStartsInLabel()
        {
            startsInText.text = GetPhaseStartDateText().ToUpper();
        }

        private string GetPhaseStartDateText()
        {
            var now = DateTime.UtcNow;
            // Measures the same phaseEndDate as the ends-in text. During preparation, that date is
            // when riding begins.
            return I18n.Get("ClubChallengeStartsInLabel", TimeTextHelper.AbbreviateToDaysHoursOrMinutes(phaseEndDate-now, false, true));
        }

        
        /// <summary>
        /// Each bar stands for one route in the range 0 to 1, so a value of 0 is empty and 1 is
        /// full. The title is blanked so no text shows on it.
        /// </summary>
        private void AddProgressBar(float value, VisualElement container)
        {
            var progressBar = new ProgressBar();
            progressBar.AddToClassList("thin");
            progressBar.AddToClassList("club-challenge");
            progressBar.title = "";
            progressBar.highValue = 1;
            progressBar.value = value;
            container.Add(progressBar);
        }

        private void AddProgressLabel(VisualTreeAsset visualAsset, VisualElement container, 
            string total, string completed, string iconPath)
        {
            var totalString = GetProgressLabelTotalString(total);
            // Clones a fresh label from the template on each call. It is added after the bars, so
            // it always sits last in the container.
            var progressLabel = new PhaseCountdownWidgetProgressLabel(visualAsset.CloneTree());
            progressLabel.SetData(completed, totalString, iconPath);
            container.Add(progressLabel.Root);
        }

        /// <summary>
        /// The slash is placed before the total so the label reads as completed over total.
        /// </summary>
        private string GetProgressLabelTotalString(string total)
        {
            return $"/{total}";
        }
        
        private void ShowRoutesSection()
        {
            SelectRoutesButtonAction?.Invoke();
        }

        private void ConfirmLockedRoutes()
        {
            ConfirmLockedRoutesButtonAction?.Invoke();
        }

        /// <summary>
        /// Creates and pushes a new chat screen for the given club on every click.
        /// </summary>
        private void OpenChat(ClubData clubData)
        {
            var clubChatScreen = Screens.Create<ClubChatScreen>();
            clubChatScreen.SetClub(clubData);
            Screens.Push(clubChatScreen);
        }

        private Task RideRoute()
        {
            // Never returns null, so the async click handler always has a Task to await.
            return RideNowButtonAction?.Invoke() ?? Task.CompletedTask;
        }
    }
}
