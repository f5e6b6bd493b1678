/*
 * Builds the next-ride recommendation view model from BFF contract data. It copies the title and
 * icon, wraps the progress, converts the recommended items into tiles and maps the mode enum. The
 * current route and whether the training was modified come later through SetTrainingInfo. Until
 * that is called, DisplayedProgressCurrent reports the unmodified progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Response;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;

namespace Sydenor.Backend.Recommendation.Model
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public class RideNextRecommendationViewModel
    {
        public string Title { get; }        
        public string IconUrl { get; }
        public ProgressData ProgressContract { get; }
        public List<BaseTileViewModel> RecommendedItems { get; }
        public RideNextMode RideNextMode { get; }
        public RouteOverview CurrentRoute { get; private set; }
        public bool CurrentRouteCompletedBefore { get; }
        public bool WasTrainingModified { get; private set; }
        
        /// <summary>
        /// ClubChallenge counts as a challenge, so it also gets progress display.
        /// </summary>
        public bool IsChallengeMode => RideNextMode is RideNextMode.Challenge or RideNextMode.ClubChallenge;

        public int? DisplayedProgressCurrent
        {
            get
            {
                // Progress is shown only in challenge modes with a target of at least 1. For
                // example, Target 0, a missing contract or Ride mode all give null. After a
                // modified training, CurrentOnModifiedRide is shown instead of Current.
                if (IsChallengeMode && ProgressContract is { Target: >= 1 })
                {
                    return WasTrainingModified
                        ? ProgressContract.CurrentOnModifiedRide
                        : ProgressContract.Current;
                }

                return null;
            }
        }

        public RideNextRecommendationViewModel(RideNextRecommendationContractData container)
        {
            Title = container.Title;
            IconUrl = container.IconUrl;
            // A null progress contract is kept as null instead of being passed to ProgressData,
            // whose constructor throws on null.
            ProgressContract = container.ProgressContract is not null
                ? new ProgressData(container.ProgressContract)
                : null;
            // Items whose ToContentData result is not a BaseTileViewModel, nulls included, are
            // dropped. A null item list becomes an empty list, so RecommendedItems is never null.
            RecommendedItems = container.RecommendedItems?
                .Select(con => con.ToContentData())
                .OfType<BaseTileViewModel>()
                .ToList() ?? new List<BaseTileViewModel>();
            // Any contract value other than the four listed throws ArgumentException, so an
            // unknown mode makes construction fail instead of falling back to a default.
            RideNextMode = container.RideNextMode switch
            {
                RideNextModeContractData.Ride => RideNextMode.Ride,
                RideNextModeContractData.Challenge => RideNextMode.Challenge,
                RideNextModeContractData.RideLater => RideNextMode.RideLater,
                RideNextModeContractData.ClubChallenge => RideNextMode.ClubChallenge,
                _ => throw new ArgumentException("Unknown ride next mode.", nameof(container.RideNextMode))
            };
            CurrentRouteCompletedBefore = container.CurrentRouteCompletedBefore;
        }

        /// <summary>
        /// Throws when the training or its RouteData is null, and leaves CurrentRoute and
        /// WasTrainingModified unchanged.
        /// </summary>
        public void SetTrainingInfo(RouteTraining training)
        {
            if (training?.RouteData is null)
            {
                throw new ArgumentNullException(nameof(training), "Training cannot be null or have null route data.");
            }

            CurrentRoute = training.RouteData.RouteOverview;
            WasTrainingModified = training.HasAnyModifications;
        }
    }
}
