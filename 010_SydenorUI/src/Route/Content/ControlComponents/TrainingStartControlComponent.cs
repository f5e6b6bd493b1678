/*
 * Decides whether to show a challenge prompt before a route ride and then dispatches a
 * StartTrainingCommand. Either Init overload sets the route id, and StartTraining does nothing for
 * ids below 1. The challenge check tries three flows in a fixed order, and only the first that
 * matches shows a dialog: a long-term challenge stage on this route, then the shortest unmuted
 * monthly distance and elevation challenge, then any fetched challenge with a segment on this
 * route. The ride is blocked only when the user chooses to join from the long-term dialog, which
 * redirects to that challenge instead. Joining a regular challenge can be followed by an offer to
 * reset the reality level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Challenge;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Detail;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Route.Content.ControlComponents
{
    public class TrainingStartControlComponent
    {
        private const string RealityLevelIcon = "Images/Design3/icon-mountain";
        
        private int routeId;
        private bool openedFromLongTermChallenge = false;
        private IChallengeManager challengeManager;
        private LongTermChallengeManager longTermChallengeManager;
        private IUserSettingsManager userSettingsManager;

        /// <summary>
        /// Resolves all three managers from the Caliburn.Micro IoC container and throws if any is
        /// missing, so the container must be configured before construction.
        /// </summary>
        public TrainingStartControlComponent()
        {
            challengeManager = Caliburn.Micro.IoC.Get<IChallengeManager>() ?? throw new Exception("IChallengeManager not provided by IoC!");
            userSettingsManager = Caliburn.Micro.IoC.Get<IUserSettingsManager>() ?? throw new Exception("IUserSettingsManager not provided by IoC!");
            longTermChallengeManager = Caliburn.Micro.IoC.Get<LongTermChallengeManager>() ?? throw new Exception("LongTermChallengeManager not provided by IoC!");
        }
        
        public void Init(RouteButtonsViewModel data, bool isOpenedFromLongTermChallenge = false)
        {
            routeId = data.Id;
            openedFromLongTermChallenge = isOpenedFromLongTermChallenge;
        }
        
        public void Init(int routeId, bool isOpenedFromLongTermChallenge = false)
        {
            this.routeId = routeId;
            openedFromLongTermChallenge = isOpenedFromLongTermChallenge;
        }

        public async Task StartTraining()
        {
            if (routeId < 1) return;
            // The settings are built before the check, but they are only dispatched if the check
            // returns true.
            var settings = TrainingPrepareSettingsData.CreateRide(routeId, false, openedFromLongTermChallenge);
            if (await CheckAndJoinChallenge())
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(settings));
            }
        }

        /// <summary>
        /// Convenience entry point that builds a throwaway instance for a bare route id.
        /// </summary>
        public static async Task StartTraining(int routeId, bool isOpenedFromLongTermChallenge = false)
        {
            TrainingStartControlComponent controlComponent = new TrainingStartControlComponent();
            controlComponent.Init(routeId, isOpenedFromLongTermChallenge);
            await controlComponent.StartTraining();
        }

        private async Task<bool> CheckAndJoinChallenge()
        {
            // Long-term challenges flow
            var longTermChallenge = await longTermChallengeManager.GetChallengeDataAsync();
            // The stage is matched by TaskId against the route id. It is null when there is no
            // long-term challenge data or no stage for this route.
            var stage = longTermChallenge?.Stages
                .FirstOrDefault(s => s.TaskId == routeId);
            var joined = longTermChallenge is { UserData: { HasJoined: true } };
            // The prompt appears when the route is a stage and the user has either not joined or
            // is riding a stage other than the current one.
            if (stage != null && (!joined || longTermChallenge.GetCurrentStage() != stage))
            {
                var dialog = new LongTermChallengeDialog(longTermChallenge, joined);
                Screens.ShowUitkDialog(dialog, true);
                var result = await dialog.Lifetime.Task;
                // Redirect to long-term challenge detail
                if (result is LongTermChallengeDialog.Result.JoinChallenge)
                {
                    AddressRedirectionDeeplinkResolver.GoToLongTermChallengeDetail().AsyncCall();
                    return false;
                }
                // Any other dialog result, including dismissal, lets the ride start.
                return true;
            }

            // Monthly challenge flow
            var filter = ChallengesQueryFilter.CreateOnlyRunningChallengesFilter();
            // Running challenges with IsSigned false, ordered by end date ascending. The same list
            // is reused by the third flow.
            filter.IsSigned = false;
            filter.OrderByType = OrderType.EndDateTime;
            filter.OrderDirection = OrderDirection.Asc;
            var challenges = await challengeManager.GetChallengesAsync(filter);
            var shortestMonthlyChallenge = PickShortestMonthlyChallenge(challenges.Where(IsMonthlyChallenge));
            var mutedUntil = userSettingsManager.GetRemoteSettings().DistanceChallengePromptMutedUntil;
            // Example: if the stored mute date is later than the current UTC time, this flow is
            // skipped and control falls through to the route-based check.
            if (shortestMonthlyChallenge != null && DateTime.UtcNow > mutedUntil)
            {
                // The prompt is muted until the chosen challenge's DateTo before the dialog opens,
                // so later rides before that date skip this flow whatever the user answers.
                userSettingsManager.SaveRemoteSettings(x => x.DistanceChallengePromptMutedUntil = shortestMonthlyChallenge.DateTo);

                var dialog = new OngoingChallengeDialog(shortestMonthlyChallenge, true);
                Screens.ShowUitkDialog(dialog, true);
                var result = await dialog.Lifetime.Task;
                if (result is OngoingChallengeDialog.Result.JoinChallenge)
                {
                    await challengeManager.RegisterToChallengeAsync(shortestMonthlyChallenge.Id);
                    if (!userSettingsManager.GetRemoteSettings().HasDefaultRealityLevel())
                    {
                        await ShowRealityLevelModifiedDialog();
                    }
                }
                // The ride proceeds whether or not the user joined.
                return true;
            }

            // Challenge containing this route
            var ongoingChallenge = challenges.FirstOrDefault(c => c.ChallengeSegments.Any(r => r.RouteId == routeId));
            if (ongoingChallenge != null)
            {
                var dialog = new OngoingChallengeDialog(ongoingChallenge, false);
                Screens.ShowUitkDialog(dialog, true);
                var result = await dialog.Lifetime.Task;
                if (result is OngoingChallengeDialog.Result.JoinChallenge)
                {
                    await challengeManager.RegisterToChallengeAsync(ongoingChallenge.Id);
                    if (!userSettingsManager.GetRemoteSettings().HasDefaultRealityLevel())
                    {
                        await ShowRealityLevelModifiedDialog();
                    }
                }

                return true;
            }
            return true;
        }

        private static bool IsMonthlyChallenge(ChallengeItem challenge)
        {
            // Duration is rounded to whole days. For example, 30.6 days becomes 31 and is
            // accepted, while 27.4 becomes 27 and is rejected.
            var totalDays = Mathf.RoundToInt((float)challenge.Duration.TotalDays);
            if (totalDays < 28 || totalDays > 31) return false;
            var segments = challenge.ChallengeSegments;
            // Requires exactly two segments, both progressable: one Distance segment in km and one
            // Attribute segment in m.
            if (segments.Count != 2 || segments.Any(x => !x.IsProgressable())) return false;
            var hasDistance = segments.Any(x => x.SegmentType == ChallengeSegmentType.Distance && x.Unit == "km");
            var hasElevation = segments.Any(x => x.SegmentType == ChallengeSegmentType.Attribute && x.Unit == "m");
            return hasDistance && hasElevation;
        }

        private static ChallengeItem PickShortestMonthlyChallenge(IEnumerable<ChallengeItem> monthlyChallenges)
        {
            return monthlyChallenges
                .Select(x => (challenge: x, distance: x.ChallengeSegments.FirstOrDefault(s => s.SegmentType == ChallengeSegmentType.Distance)?.TargetValue ?? double.MaxValue))
                .MinBy(x => x.distance)
                .challenge;
        }

        private async Task ShowRealityLevelModifiedDialog()
        {
            var dialog = new SimpleUitkDialog(I18n.Get("RealityLevelChangedDialogTitle"),
                I18n.Get("RealityLevelChangedDialogDescription"),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight,
                    I18n.Get("RealityLevelChangedDialogResetButton"), null, true, true),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("RealityLevelChangedDialogRideAnywayButton")));
            dialog.SetImage(Resources.Load<Sprite>(RealityLevelIcon));
            Screens.ShowUitkDialog(dialog, false);
            var result = await dialog.Lifetime.Task;
            // Only a result of true resets the reality level. Choosing to ride anyway or
            // dismissing the dialog leaves the setting unchanged.
            if (result is true)
            {
                ResetRealityLevel();
            }
        }

        private void ResetRealityLevel()
        {
            // Writes RealityLevel 1.0f through the same remote-settings save path that is used for
            // the prompt mute date.
            userSettingsManager.SaveRemoteSettings(s =>
            {
                s.RealityLevel = 1.0f;
            });
        }
    }
}
