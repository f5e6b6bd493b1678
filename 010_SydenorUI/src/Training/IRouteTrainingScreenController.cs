/*
 * Controller contract for a route training screen. It exposes the running RouteTraining and its
 * mode flags, along with the map, AR, tutorial rider, pace partner and ride chat controllers. It
 * drives the ride lifecycle through start, pause, resume and end. After a ride it offers riding
 * the route again or moving to a next route or workout. It also covers rider teleporting, laps,
 * map zoom and paused-state stats.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Map;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.UI.Training.TutorialRiders;

namespace Sydenor.UI.Training
{
    public interface IRouteTrainingScreenController
    {
        bool IsWarmUpOrCoolDownActive { get; }
        RideScreenVariant RideScreenVariant { get; }
        bool TutorialMode { get; }
        bool IsPauseAllowed { get; }

        Lap CreateLap();

        IList<IRouteRider> GetRidersList();

        void SkipToRider(string firebaseUid, bool forceTeleport = false);

        TrainingMapController MapController { get; }

        TrainingARController ARController { get; }
        RouteTraining Training { get; }
        bool IsClassicRide { get; }
        bool IsGroupRide { get; }
        bool IsCompetitiveMode { get; }

        bool IsPaused { get; }
        
        /// <summary>
        /// A settable delegate, so callers can supply the drag check that the controller queries.
        /// </summary>
        Func<bool> CurrentlyDraggingPlayerPositionFunc { get; set; }

        double SecondsToStart { get; }

        TutorialRidersController TutorialRidersController { get; }

        TrainingViewMode ViewMode { get; }
        
        bool PacePartnerEditAllowed { get; }

        bool ShouldShowPacePartnerEditNewIndicator { get; }

        PacePartnerManager PacePartnerManager { get; }

        RideChatController RideChatController { get; }

        void StartTraining();
        void PauseTraining();
        void ToggleResumePlay();
        void ResumeTraining();
        void EndRide();
        void ChangeMainRiderPosition(double distance);
        void HandleIncrease();
        void HandleDecrease();

        RouteTrainingPausedStatsViewModel GetPausedStats();

        void ForceClose();
        void UpdateApp();
        void Close();
        void RideRouteAgain();
        void RideNextRoute(int routeId);
        /// <summary>
        /// Takes both a workout id and a route id, unlike RideNextRoute.
        /// </summary>
        void RideNextWorkout(int workoutId, int routeId);

        void OpenUserBannedLink();

        void MapZoomIn();
        void MapZoomOut();
    }
}
