/*
 * Shows a banner that follows a rider through route segments. A controller passed to Init raises
 * events for approaching, starting, finishing and aborting a segment. The start and finish
 * handlers run as async sequences with timed steps. They share one cancellation source, so an
 * approach, abort, start or finish event stops the sequence that is running at its next wait.
 * SwitchState is the single place that shows or hides the widget, slides the content strip to the
 * panel for the current state and toggles the achievements area.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.RouteSegments;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using TimeFormat = PeldaRia.Utils.Formatters.TimeFormat;
using TimeFormatter = PeldaRia.Utils.Formatters.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.RouteSegments
{
    public class RouteSegmentBannerWidget : UitkTemplateScript
    {
        private const string InvalidValue = "-";

        /// <summary>
        /// Each value maps to a vertical offset of the content strip in SwitchState; None and
        /// InProgress also hide the main part and then the whole widget.
        /// </summary>
        private enum State
        {
            None,
            Approach,
            Start,
            InProgress,
            Results,
            Summary,
            SummaryWithFriends,
            SummaryWithTrophy
        }

        /// <summary>
        /// Starts at the default None, so the constructor's SwitchState(State.None) returns at the
        /// equality check and changes nothing.
        /// </summary>
        private State currentState;
        /// <summary>
        /// Source for the running start or finish sequence; replaced through FreshToken and
        /// cancelled by SetAbort and SetApproaching.
        /// </summary>
        private CancellationTokenSource cts;
        
        /// <summary>
        /// Pending delayed show or hide from the last state switch; it is paused on every switch so
        /// a hide scheduled earlier cannot fire after a later show.
        /// </summary>
        private IVisualElementScheduledItem scheduledHiding;

        public Action OnSummaryClosed { get; set; }
        public Action<bool> WidgetVisibilityChanged { get; set; }
        
        private readonly VisualElement background;
        private readonly VisualElement mainPart;
        private readonly VisualElement mainPartContentSpace;
        
        private readonly Label approachSegmentApproachingIn;
        private readonly Label approachSegmentName;
        private readonly Label approachSegmentCategory;
        private readonly Label distance;
        private readonly Label elevation;
        private readonly Label grade;

        private readonly Label totalTime;
        private readonly VisualElement personalDiff;
        private readonly VisualElement personalSign;
        private readonly Label personalValue;
        private readonly VisualElement globalDiff;
        private readonly VisualElement globalSign;
        private readonly Label globalValue;
        private readonly Label globalName;

        private readonly Label summarySegmentName;
        private readonly Label summarySegmentCategory;
        private readonly Label summaryGroupName;
        private readonly Label summaryPosition;
        private readonly Label summaryCount;
        
        private readonly VisualElement achievementsPart;
        private readonly Label leftText;
        private readonly Label rightText;

        private readonly VisualElement trophyContent;
        private readonly VisualElement trophyImage;
        private readonly VisualElement trophyGlow;
        private readonly LottieImage trophyAnimation;

        private readonly VisualElement friendsContent;
        private readonly LottieImage friendsAnimation;
        private readonly VisualElement friendsLayout;
        private readonly RemoteImage[] friendAvatars;
        
        /// <summary>
        /// Reading this property has side effects: it cancels the previous source and installs a
        /// new one, so each read ends any sequence in progress.
        /// </summary>
        private CancellationToken FreshToken
        {
            get
            {
                cts?.Cancel();
                cts = new CancellationTokenSource();
                return cts.Token;
            }
        }

        private RouteSegmentsController segmentsController;
        
        /// <summary>
        /// Every element is looked up by name with AssertQ, so the template must contain the whole
        /// hierarchy named here.
        /// </summary>
        public RouteSegmentBannerWidget(VisualElement root)
            : base(root)
        {
            background = root.AssertQ("Background");
            mainPart = root.AssertQ("MainPart");
            mainPartContentSpace = mainPart.AssertQ("ContentSpace");

            var approachState = mainPart.AssertQ("ApproachState");
            approachSegmentApproachingIn = approachState.AssertQ("Info").AssertQ<Label>("ApproachingIn");
            approachSegmentName = approachState.AssertQ("Info").AssertQ<Label>("Name");
            approachSegmentCategory = approachState.AssertQ("Info").AssertQ<Label>("Tag");

            var approachData = approachState.AssertQ("Data");
            distance = approachData.AssertQ("Distance").AssertQ<Label>("Value");
            elevation = approachData.AssertQ("Elevation").AssertQ<Label>("Value");
            grade = approachData.AssertQ("Grade").AssertQ<Label>("Value");

            var resultStats = mainPart.AssertQ("ResultsState");
            totalTime = resultStats.AssertQ<Label>("TotalTime");
            personalDiff = resultStats.AssertQ("PersonalDiff");
            personalSign = personalDiff.AssertQ<VisualElement>("Sign");
            personalValue = personalDiff.AssertQ<Label>("Value");
            globalDiff = resultStats.AssertQ("GlobalDiff");
            globalSign = globalDiff.AssertQ<VisualElement>("Sign");
            globalValue = globalDiff.AssertQ<Label>("Value");
            globalName = globalDiff.AssertQ<Label>("Name");

            var summaryState = mainPart.AssertQ("SummaryState");
            summarySegmentName = summaryState.AssertQ("Info").AssertQ<Label>("Name");
            summarySegmentCategory = summaryState.AssertQ("Info").AssertQ<Label>("Tag");

            var summaryContent = summaryState.AssertQ("Summary");
            summaryGroupName = summaryContent.AssertQ<Label>("GroupName");
            summaryPosition = summaryContent.AssertQ<Label>("Position");
            summaryCount = summaryContent.AssertQ<Label>("Count");
            
            achievementsPart = root.AssertQ("AchievementsPart");
            leftText = achievementsPart.AssertQ<Label>("LeftText");
            rightText = achievementsPart.AssertQ<Label>("RightText");

            var centerContent = achievementsPart.AssertQ("CenterContent");

            trophyContent = centerContent.AssertQ("Trophy");
            trophyGlow = trophyContent.AssertQ("Glow");
            trophyImage = trophyContent.AssertQ("Image");
            trophyAnimation = trophyContent.AssertQ<LottieImage>("Animation");

            friendsContent = centerContent.AssertQ("Friends");
            friendsAnimation = friendsContent.AssertQ<LottieImage>("Animation");
            friendsLayout = friendsContent.AssertQ("Layout");
            // Four avatar slots; ShowFriendsBeaten fills at most this many, even when more friends
            // were beaten.
            friendAvatars = new[]
            {
                friendsLayout.AssertQ<RemoteImage>("Friend1"),
                friendsLayout.AssertQ<RemoteImage>("Friend2"),
                friendsLayout.AssertQ<RemoteImage>("Friend3"),
                friendsLayout.AssertQ<RemoteImage>("Friend4")
            };

            // This call is a no-op because currentState is already None; the next three lines do
            // the hiding and reset the strip offset themselves.
            SwitchState(State.None);
            DisplayWidget(false);
            mainPartContentSpace.style.top = 0;
            mainPart.AddToClassList("hidden");
        }

        /// <summary>
        /// With a null controller the widget is hidden and nothing is subscribed. Each call adds
        /// another set of handlers to the controller's events.
        /// </summary>
        public void Init(RouteSegmentsController routeSegmentsController)
        {
            if (routeSegmentsController == null)
            {
                DisplayWidget(false);
                return;
            }

            segmentsController = routeSegmentsController;
            segmentsController.OnApproachingSegment += SetApproaching;
            segmentsController.ApproachingSegmentApproxDuration += UpdateApproachingIn;
            // Each start or finish event takes a fresh token, which cancels the previous sequence,
            // then runs the async task without awaiting it.
            segmentsController.OnSegmentStarted += segment => SetStart(segment, FreshToken).AsyncCall();
            segmentsController.OnSegmentFinished += (segment, result) => SetFinished(segment, result, FreshToken).AsyncCall();
            segmentsController.OnSegmentAbort += SetAbort;

            SwitchState(State.None);
        }
        
        protected override void OnAttach(AttachToPanelEvent a)
        {
            base.OnAttach(a);
            // Listens on the panel's root so changes in window size reach RootGeometryChanged;
            // nothing is registered when there is no panel yet.
            Root.panel?.visualTree?.RegisterCallback<GeometryChangedEvent>(RootGeometryChanged);
        }
        
        private void SetAbort()
        {
            cts?.Cancel();
            SwitchState(State.None);
        }

        private void SetApproaching(RouteSegment segment)
        {
            cts?.Cancel();
            SetSegmentType(segment.Type);
            SwitchState(State.Approach);
            // float.MaxValue is at least 3600, so the label shows the generic approaching text
            // until the controller reports a duration.
            UpdateApproachingIn(float.MaxValue);
            approachSegmentName.text = segment.Name;
            approachSegmentCategory.SetTextOrHide(segment.ClimbCategory);
            
            distance.text = Units.FormatDistance(segment.DistanceMeters, UnitSystem);
            elevation.text = Units.FormatClimb(segment.ElevationMeters, UnitSystem);
            // The grade row is shown only for climbs, but its text is still set for every type.
            grade.parent.SetDisplay(segment.Type == RouteSegmentType.Climb);
            grade.text = Units.FormatSlope(segment.AverageGrade);
        }

        /// <summary>
        /// The time is in seconds. For example, 125 gives 2 minutes, 45.9 gives 45 seconds, and
        /// NaN, a negative value or 3600 and above give the text with no count.
        /// </summary>
        private void UpdateApproachingIn(float time)
        {
            if (float.IsNaN(time) || time < 0 || time >= 3600)
            {
                approachSegmentApproachingIn.text = I18n.Get("RouteSegmentApproaching").ToUpper();
                return;
            }

            if (time >= 60)
            {
                approachSegmentApproachingIn.text = I18n.Get("RouteSegmentApproachingInMin", Mathf.FloorToInt(time / 60)).ToUpper();
                return;
            }

            approachSegmentApproachingIn.text = I18n.Get("RouteSegmentApproachingInSec", Mathf.FloorToInt(time)).ToUpper();
        }

        /// <summary>
        /// Shows Start for 3 s, then InProgress, which hides the banner. If the token is cancelled
        /// or the root leaves its panel during the wait, it returns and leaves the state to whoever
        /// cancelled it.
        /// </summary>
        private async Task SetStart(ActiveRouteSegment segment, CancellationToken ct)
        {
            SetSegmentType(segment.SegmentType);
            SwitchState(State.Start);

            if (await Wait(3000, ct))
                return;
            
            SwitchState(State.InProgress);
        }

        /// <summary>
        /// The timeline is results for 3 s, then the summary for 3 s, then up to three stages
        /// (friends, PR, trophy). Each stage shows for 3 s and returns to the summary for 1 s. With
        /// all three stages the sequence lasts about 18 s. An invalid result hides the banner
        /// without invoking OnSummaryClosed.
        /// </summary>
        private async Task SetFinished(RouteSegment segment, RouteSegmentResult result, CancellationToken ct)
        {
            if (!result.IsValid)
            {
                SwitchState(State.None);
                return;
            }

            SetSegmentType(segment.Type);
            SetResults(result);

            if (await Wait(3000, ct))
                return;

            RouteSegmentExpectedResult expectedResult;

            try
            {
                // The expected result is fetched only after the results step. On an exception the
                // banner is hidden and OnSummaryClosed is still raised, so listeners learn that
                // the sequence ended.
                expectedResult = await segmentsController.GetRouteSegmentExpectedResult(segment.Id, result.Time);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to show route segment expected result.");
                SwitchState(State.None);
                OnSummaryClosed?.Invoke();
                return;
            }

            SetSummary(segment, expectedResult);

            if (await Wait(3000, ct))
                return;

            // The friends stage runs only when the returned list is not empty; the count shown
            // comes from TotalCountFriendsBeaten.
            if (expectedResult.FriendsBeaten.Count > 0)
            {
                ShowFriendsBeaten(expectedResult.FriendsBeaten, expectedResult.TotalCountFriendsBeaten);
                
                if (await Wait(3000, ct))
                    return;

                HideTrophyOrPr();
                
                if (await Wait(1000, ct))
                    return;
            }

            if (result.OvercomePr)
            {
                // The difference is negative when the PR was beaten, and it is passed on
                // unchanged.
                ShowPrBeaten(result.Time - result.TimePr);

                if (await Wait(3000, ct))
                    return;

                HideTrophyOrPr();
                
                if (await Wait(1000, ct))
                    return;
            }

            if (result.InTop10)
            {
                ShowTrophy(expectedResult.Position);
                
                if (await Wait(3000, ct))
                    return;
                
                HideTrophyOrPr();
                
                if (await Wait(1000, ct))
                    return;
            }

            // Reached when every applicable stage has finished without cancellation.
            SwitchState(State.None);
            OnSummaryClosed?.Invoke();
        }

        /// <summary>
        /// Each diff row is shown only when its reference time is positive. For example, Time 95
        /// and TimePr 100 give a delta of -5, which turns on "overcome" and "minus" and shows the
        /// formatted 5.
        /// </summary>
        private void SetResults(RouteSegmentResult results)
        {
            SwitchState(State.Results);
            totalTime.text = TimeFormatter.Format(results.Time);

            if (results.TimePr > 0)
            {
                personalDiff.SetDisplay(true);
                var delta = results.Time - results.TimePr;
                personalDiff.EnableInClassList("overcome", delta < 0);
                personalSign.EnableInClassList("minus", delta < 0);
                personalValue.text = TimeFormatter.Format(Math.Abs(delta));
            }
            else
                personalDiff.SetDisplay(false);
                
            if (results.TimeBest > 0)
            {
                globalDiff.SetDisplay(true);
                var delta = results.Time - results.TimeBest;
                globalDiff.EnableInClassList("overcome", delta < 0);
                globalSign.EnableInClassList("minus", delta < 0);
                globalValue.text = TimeFormatter.Format(Math.Abs(delta));
                // Male riders get "KOM"; any other gender gets "QOM".
                globalName.text = results.RiderGender == Sydenor.Backend.User.UserGender.Male ? "KOM" : "QOM";
            }
            else
                globalDiff.SetDisplay(false);
        }

        private void SetSummary(RouteSegment segment, RouteSegmentExpectedResult result)
        {
            SetSegmentType(segment.Type);
            SwitchState(State.Summary);
            summarySegmentName.text = segment.Name;
            summarySegmentCategory.SetTextOrHide(segment.ClimbCategory);
            // Male and Female map to their own leaderboard titles; any other value falls back to
            // the mixed title.
            summaryGroupName.text = result.LeaderboardGender switch
            {
                RouteSegmentLeaderboardGender.Male => I18n.Get("RouteSegmentsMaleLeaderboard").ToUpper(),
                RouteSegmentLeaderboardGender.Female => I18n.Get("RouteSegmentsFemaleLeaderboard").ToUpper(),
                _ => I18n.Get("RouteSegmentsMixLeaderboard").ToUpper()
            };
            // A position of 0 or less is shown as a dash.
            summaryPosition.text = result.Position > 0 ? result.Position.ToString() : "-";
            summaryCount.text = result.TotalCount.ToString();
        }

        private void ShowFriendsBeaten(List<RouteSegmentLeaderboardEntry> friendsBeaten, int friendsBeatenInTotal)
        {
            SwitchState(State.SummaryWithFriends);
            
            // Only one count class is enabled at a time; five or more friends still use the
            // four-avatar layout.
            friendsLayout.EnableInClassList("count1", friendsBeaten.Count == 1);
            friendsLayout.EnableInClassList("count2", friendsBeaten.Count == 2);
            friendsLayout.EnableInClassList("count3", friendsBeaten.Count == 3);
            friendsLayout.EnableInClassList("count4", friendsBeaten.Count >= 4);

            // The left text uses the total number of friends beaten, which can exceed the four
            // avatars shown.
            leftText.text = I18n.Get("RouteSegmentFriendsBeatenLeftPart", friendsBeatenInTotal).ToUpper();
            rightText.text = I18n.Get("RouteSegmentFriendsBeatenRightPart").ToUpper();

            // Only the first min(4, count) slots get a new URL; the other slots keep whatever was
            // set before.
            for (var i = 0; i < Mathf.Min(4, friendsBeaten.Count); i++)
            {
                friendAvatars[i].Url = friendsBeaten[i].ProfileImageUrl;
            }

            // Playback starts 700 ms after the state switch.
            friendsAnimation.schedule.Execute(friendsAnimation.Play).ExecuteLater(700);
        }

        private void ShowPrBeaten(double deltaTime)
        {
            SwitchState(State.SummaryWithTrophy);

            leftText.text = I18n.Get("RouteSegmentPrBeaten").ToUpper();
            rightText.text = "-" + TimeFormatter.Format(deltaTime);
            
            trophyImage.style.backgroundImage = new StyleBackground(RouteSegmentResources.GetPrTrophyImage());
            trophyGlow.style.backgroundImage = new StyleBackground(RouteSegmentResources.GetPrTrophyGlowImage());
            trophyAnimation.AnimationAsset = RouteSegmentResources.GetPrTrophyAnimation();
            trophyAnimation.schedule.Execute(trophyAnimation.Play).ExecuteLater(700);
        }
        
        private void ShowTrophy(int position)
        {
            SwitchState(State.SummaryWithTrophy);

            leftText.text = I18n.Get("RouteSegmentFinishedTopLeftPart").ToUpper();
            // The key is built by dropping the trailing "1" and appending the position, so
            // position 3 gives "RouteSegmentFinishedTop3" and 12 gives
            // "RouteSegmentFinishedTop12".
            rightText.text = I18n.Get("RouteSegmentFinishedTop1".Substring(0, "RouteSegmentFinishedTop1".Length - 1) + position).ToUpper();

            trophyImage.style.backgroundImage = new StyleBackground(RouteSegmentResources.GetTrophyImage(position));
            trophyGlow.style.backgroundImage = new StyleBackground(RouteSegmentResources.GetTrophyGlowImage(position));
            trophyAnimation.AnimationAsset = RouteSegmentResources.GetTrophyAnimation(position);
            trophyAnimation.schedule.Execute(trophyAnimation.Play).ExecuteLater(700);
        }

        /// <summary>
        /// Going back to Summary makes SwitchState hide the achievements part and both center
        /// contents.
        /// </summary>
        private void HideTrophyOrPr()
        {
            SwitchState(State.Summary);
        }

        /// <summary>
        /// At most one type class is enabled; a type other than these three clears all of them.
        /// </summary>
        private void SetSegmentType(RouteSegmentType segmentType)
        {
            mainPart.EnableInClassList("type-climb", segmentType == RouteSegmentType.Climb);
            mainPart.EnableInClassList("type-sprint", segmentType == RouteSegmentType.Sprint);
            mainPart.EnableInClassList("type-rolling", segmentType == RouteSegmentType.Rolling);
        }
        
        /// <summary>
        /// Switching to the current state returns at once, so no scheduled show or hide is touched.
        /// </summary>
        private void SwitchState(State state)
        {
            if (state == currentState)
                return;

            var prevState = currentState;
            currentState = state;
            scheduledHiding?.Pause();

            // Hiding adds the "hidden" class at once, and the widget leaves display 500 ms later.
            if ((state == State.None) || (state == State.InProgress))
            {
                mainPart.AddToClassList("hidden");
                scheduledHiding = Root.schedule.Execute(() =>
                {
                    DisplayWidget(false);
                });
                scheduledHiding.ExecuteLater(500);
            }
            else if ((prevState == State.None) || (prevState == State.InProgress))
            {
                // Coming from a hidden state, the widget is displayed first and "hidden" is
                // removed 1 ms later, so the class change happens after the element is displayed.
                DisplayWidget(true);
                scheduledHiding = Root.schedule.Execute(() =>
                {
                    mainPart.RemoveFromClassList("hidden");
                });
                scheduledHiding.ExecuteLater(1);
            }
            
            // The strip is moved up by y pixels. For example, Results sets top to -384, and None
            // sets it to +96. The three summary states share one position and differ only in the
            // achievements area.
            var y = state switch
            {
                State.None => -96,
                State.Approach => 0,
                State.Start => 192,
                State.InProgress => 288,
                State.Results => 384,
                State.Summary => 576,
                State.SummaryWithFriends => 576,
                State.SummaryWithTrophy => 576,
                _ => -96
            };
            
            mainPartContentSpace.style.top = -y;

            // The achievements part is visible only in SummaryWithFriends and SummaryWithTrophy,
            // and each of those shows just its own center content.
            achievementsPart.EnableInClassList("hidden", state != State.SummaryWithFriends && state != State.SummaryWithTrophy);
            trophyContent.SetDisplay(state == State.SummaryWithTrophy);
            friendsContent.SetDisplay(state == State.SummaryWithFriends);
        }
        
        /// <summary>
        /// The delay always runs its full length because the token is not passed to Task.Delay. It
        /// then returns true when the token was cancelled or the root has no panel, and callers
        /// stop their sequence on true.
        /// </summary>
        private async Task<bool> Wait(int ms, CancellationToken ct)
        {
            await Task.Delay(ms);
            return ct.IsCancellationRequested || Root?.panel == null;
        }
        
        /// <summary>
        /// The compact class applies below 1600 width. A NaN width or one under 10 is ignored and
        /// leaves the current class unchanged.
        /// </summary>
        private void RootGeometryChanged(GeometryChangedEvent evt)
        {
            if (evt.target is not VisualElement target)
                return;

            var windowWidth = target.contentRect.width;
            if (float.IsNaN(windowWidth) || windowWidth < 10)
                return;

            background.EnableInClassList("compact", windowWidth < 1600);
        }

        /// <summary>
        /// Listeners are notified on every call, even when the visibility does not change.
        /// </summary>
        private void DisplayWidget(bool display)
        {
            SetDisplay(display);
            WidgetVisibilityChanged?.Invoke(display);
        }
    }
}
