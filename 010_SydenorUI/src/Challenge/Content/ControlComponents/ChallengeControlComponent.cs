/*
 * Connects challenge detail buttons to app actions. Join and leave dispatch the register and
 * unregister commands, ride-next starts a training for the first unfinished route or scene
 * segment, and more-info opens the challenge page on the riders portal. Awake resolves the URL
 * provider and user profile manager. SetChallenge must supply data before the state properties are
 * read, because they dereference it without a null check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Caliburn.Micro;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Challenge.Command;
using Sydenor.UI.Common;
using PeldaRia.Utils.Units;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.Challenge.Content.ControlComponents
{
    public class ChallengeControlComponent : MonoBehaviourWithLog
    {
        private ChallengeButtonsViewModel challenge;
        private SydenorUrlProvider urlProvider;
        private IUserProfileManager userProfileManager;

        /// <summary>
        /// Falls back to the default unit system when no profile manager or no user is available.
        /// </summary>
        public UnitSystem UnitSystem => userProfileManager?.GetUser()?.UnitSystem ?? default;

        public void SetChallenge(ChallengeButtonsViewModel data)
        {
            challenge = data;
        }

        public bool IsJoined => challenge.IsSigned;
        
        /// <summary>
        /// Riding is offered only to joined users, only inside the inclusive start-to-end window,
        /// and only while some unfinished segment is a Route or Scene. Other segment types never
        /// count.
        /// </summary>
        public bool CanRideNext => IsJoined
                                   && (DateTimeUtils.Now >= challenge.StartDateTime) 
                                   && (DateTimeUtils.Now <= challenge.EndDateTime)
                                   && challenge.ChallengeSegments.Any(x => !x.Finished && 
                                       (x.SegmentType == ChallengeSegmentType.Route
                                        || x.SegmentType == ChallengeSegmentType.Scene));

        public bool IsCompleted => challenge.IsCompleted;

        public void Awake()
        {
            urlProvider = IoC.Get<SydenorUrlProvider>();
            userProfileManager = IoC.Get<IUserProfileManager>();
        }
        
        public void JoinChallenge()
        {
            if(challenge == null) throw new NullReferenceException("No challenge data!");
            // Join and leave only dispatch commands. Their processors run the backend call in the
            // background and show an error toast on failure.
            UIController.Instance.AppCommandDispatcher.Dispatch(new RegisterForChallengeCommand(challenge.Id));
            
        }

        public void UnregisterChallenge()
        {
            if(challenge == null)throw new NullReferenceException("No challenge data!");
            UIController.Instance.AppCommandDispatcher.Dispatch(new UnregisterChallengeCommand(challenge.Id));
        }
        
        public void RideNext()
        {
            if(challenge == null)throw new NullReferenceException("No challenge data!");
            // First throws when no segment qualifies. CanRideNext tests the same segment filter,
            // so a true CanRideNext guarantees a match here.
            ChallengeSegmentItem segment = challenge.ChallengeSegments
                .First(x => !x.Finished && 
                            (x.SegmentType == ChallengeSegmentType.Route
                             || x.SegmentType == ChallengeSegmentType.Scene));

            // A Route segment starts a ride on its RouteId. Any other match is a Scene and starts
            // a workout from its WorkoutId, with the remaining arguments set to 0 and false.
            if (segment.SegmentType == ChallengeSegmentType.Route)
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(TrainingPrepareSettingsData.CreateRide(
                    segment.RouteId, false, false, false)));
            }
            else
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(TrainingPrepareSettingsData.CreateWorkout(
                    segment.WorkoutId, 0, false)));                
            }
        }

        /// <summary>
        /// Opens the authenticated challenge page. If getting that URL throws, the public page for
        /// the same id opens instead.
        /// </summary>
        public async Task MoreInfo()
        {
            if (challenge == null)
            {
                log.Warn("Unexpected error: No challenge data !");
                return;
            }

            try
            {   
                var url = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.ChallengeDetail, challenge.Id);
                // Unity's overloaded equality makes a destroyed component compare equal to null.
                // If the component was destroyed during the await, no URL is opened.
                if (this == null)
                    return;
                UIUtils.OpenUrl(url);
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.ChallengeDetail.ToPublic(), challenge.Id));
            }
        }
    }
}
