/*
 * Builds a read-only view model for a route's action buttons from contract data, copying flags and
 * values as they are and wrapping nested creator and challenge data in their own view models. The
 * constructor rejects null input. Each nested wrapper is created only when its source is present
 * and is left null otherwise. Challenge tiles are grouped into a separate ChallengePrompts object
 * built from the same contract data.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.LongTermChallenge.Model;

namespace Sydenor.Backend.Route.Model
{
    public class RouteButtonsViewModel : IContentData
    {
        public int Id { get; }
        public bool IsFavourite { get; }
        public bool FromRideLater { get; }
        public bool CanWatch { get; }
        public bool IsArRoute { get; }
        public bool IsVideoRoute { get; }
        public TimeSpan PersonalRecord { get; }
        public CreatedByViewModel CreatedBy { get; }
        public bool IsOfficialContent { get; }
        public HashSet<int> AvailableVideoGenerations { get; }

        public ChallengePrompts Prompts { get; }

        public RouteButtonsViewModel(RouteButtonsViewModelContractData data)
        {
            // Null input fails here with ArgumentNullException before any property is set.
            if (data is null)
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");

            Id = data.Id;
            IsFavourite = data.IsFavourite;
            FromRideLater = data.FromRideLater;
            CanWatch = data.CanWatch;
            IsArRoute = data.IsArRoute;
            IsVideoRoute = data.IsVideoRoute;
            PersonalRecord = data.PersonalRecord;
            CreatedBy = data.CreatedBy != null ? new CreatedByViewModel(data.CreatedBy) : null;
            IsOfficialContent = data.IsOfficialContent;
            // The HashSet is assigned by reference, so this property and the contract data share
            // one set instance.
            AvailableVideoGenerations = data.AvailableVideoGenerations;
            // Prompts is always created, even when all three challenges are missing, so Prompts
            // itself is never null after construction.
            Prompts = new ChallengePrompts(data);
        }
    }

    public class ChallengePrompts
    {
        public LongTermChallengeTileViewModel LongTermChallenge { get; }

        public ChallengeTileViewModel MonthlyChallenge { get; }

        public ChallengeTileViewModel InactiveChallenge { get; }

        /// <summary>
        /// There is no null check here; RouteButtonsViewModel checks data before passing it. Each
        /// tile stays null when its contract field is null.
        /// </summary>
        public ChallengePrompts(RouteButtonsViewModelContractData data)
        {
            this.LongTermChallenge = data.LongTermChallenge is not null ? new LongTermChallengeTileViewModel(data.LongTermChallenge) : null;

            MonthlyChallenge = data.MonthlyChallenge != null ? new ChallengeTileViewModel(data.MonthlyChallenge) : null;
            InactiveChallenge = data.InactiveChallenge != null ? new ChallengeTileViewModel(data.InactiveChallenge) : null;
        }
    }
}
