/*
 * Drives the action buttons on a challenge detail page: join, ride next segment, more info and
 * leave. When the container loads, Set stores the view model. It then shows or hides each button
 * from signup state, completion, the challenge time window and platform. Click handlers read that
 * stored model and each returns with a logged error if no model has arrived yet. Otherwise they
 * dispatch app commands or open a web page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Utils;
using Sydenor.UI.Challenge.Command;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using PeldaRia.Common;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class ChallengeButtons : DetailContainerScript
    {
        private readonly Button joinButton;
        private readonly Button rideNextButton;
        private readonly Button moreInfoButton;
        private readonly Button leaveButton;

        /// <summary>
        /// Null until the first Set call, which is why every click handler checks it before use.
        /// </summary>
        private ChallengeButtonsViewModel data;

        private readonly SydenorUrlProvider urlProvider;

        /// <summary>
        /// True only for a signed-up user inside the inclusive start-to-end window who still has an
        /// unfinished Route or Workout segment. For example, a signed user whose only unfinished
        /// segments are of other types gets false, even inside the window.
        /// </summary>
        private bool CanRideNext
        {
            get
            {
                if (data.IsSigned && DateTimeUtils.Now >= data.StartDateTime && DateTimeUtils.Now <= data.EndDateTime)
                {
                    return data.ChallengeSegments.Any(x => !x.Finished &&
                                                           (x.SegmentType is
                                                               ChallengeSegmentType.Route or
                                                               ChallengeSegmentType.Workout));
                }

                return false;
            }
        }

        public ChallengeButtons(VisualElement root,
            DetailPageButtonsContainer<ChallengeButtonsViewModel> container) : this(root)
        {
            InitContainer(container);
        }
        
        public ChallengeButtons(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageButtonsContainer<ChallengeButtonsViewModel>>(Set);
            
            // Resolved from the IoC container once per instance and reused by MoreInfo.
            urlProvider = IoC.Get<SydenorUrlProvider>();

            joinButton = root.AssertQ<Button>("JoinButton");
            rideNextButton = root.AssertQ<Button>("RideNextButton");
            moreInfoButton = root.AssertQ<Button>("MoreInfoButton");
            leaveButton = root.AssertQ<Button>("LeaveButton");
            
            // Join and more info get async handlers because they await work; ride next and leave
            // dispatch synchronously.
            joinButton.AsyncClicked(JoinChallenge, "joinbutton");
            rideNextButton.Clicked(RideNext, "ridenextbutton");
            moreInfoButton.AsyncClicked(MoreInfo, "moreinfobutton");
            leaveButton.Clicked(UnregisterChallenge, "leavebutton");
        }

        public void Set(DetailPageButtonsContainer<ChallengeButtonsViewModel> container)
        {
            data = container.Data;
            
            joinButton.SetDisplay(!data.IsSigned);
            // Recomputed only when Set runs, so the button's visibility reflects the clock at load
            // time, not at click time.
            rideNextButton.SetDisplay(CanRideNext);
            // More info is hidden on tvOS regardless of challenge state.
            moreInfoButton.SetDisplay(!Platform.IsTvOs);
            // Leave is offered only to signed-up users who have not completed the challenge.
            leaveButton.SetDisplay(data.IsSigned && !data.IsCompleted);
        }

        private async Task JoinChallenge()
        {
            if (data == null)
            {
                Log.Error("No challenge data!");
                return;
            }

            UIController.Instance.AppCommandDispatcher.Dispatch(new RegisterForChallengeCommand(data.Id));
            // The handler's task stays pending for ten seconds after the register command is
            // dispatched.
            await Task.Delay(TimeSpan.FromSeconds(10));
        }

        public void RideNext()
        {
            if (data == null)
            {
                Log.Error("No challenge data!");
                return;
            }
            // Uses the same predicate as CanRideNext, so it picks the first segment in list order
            // among those that made the button visible.
            var next = data.ChallengeSegments.First(x => !x.Finished &&
                                  (x.SegmentType is ChallengeSegmentType.Route or ChallengeSegmentType.Workout));
            // Route segments start a route ride; Workout segments start the workout by id.
            if (next.SegmentType == ChallengeSegmentType.Route)
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(
                    TrainingPrepareSettingsData.CreateRide(next.RouteId, false, false, false)));
            }
            else
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(
                    TrainingPrepareSettingsData.CreateWorkout(next.WorkoutId, 0)));
            }
        }

        public async Task MoreInfo()
        {
            if (data == null)
            {
                Log.Error("No challenge data!");
                return;
            }
            try
            {
                // Tries an authenticated portal link for this challenge first. If that request
                // throws, the catch opens the public detail URL for the same id instead.
                var uri = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.ChallengeDetail, data.Id);
                if (this == null) return;
                UIUtils.OpenUrl(uri);
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.ChallengeDetail.ToPublic(), data.Id));
            }
        }
        
        private void UnregisterChallenge()
        {
            if (data == null)
            {
                Log.Error("No challenge data!");
                return;
            }
            UIController.Instance.AppCommandDispatcher.Dispatch(new UnregisterChallengeCommand(data.Id));
        }
    }
}
