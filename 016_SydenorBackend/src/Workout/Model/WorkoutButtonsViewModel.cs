/*
 * Copies a workout-buttons contract into an immutable view model. It carries the workout type, the
 * favourite flag, route data, the available video generations, the user's FTP with an optional
 * override, and an inactive training plan or challenge. Most values are assigned as given. The
 * workout type is cast, and only the inactive challenge is wrapped in its own view model.
 */
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.Workout;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutButtonsViewModel : IContentData
    {
        public int Id { get; }

        public WorkoutType WorkoutType { get; }

        public bool IsFavourite { get; }

        public int RouteId { get; }

        public string RouteName { get; }

        public bool RouteCanBeChanged { get; }
        
        public HashSet<int> AvailableVideoGenerations { get; }

        public int UserFtp { get; }

        public int? FtpOverride { get; }

        public bool FromInactiveTrainingPlan { get; }
        
        public ChallengeTileViewModel InactiveChallenge { get; }

        public WorkoutButtonsViewModel(WorkoutButtonsViewModelContractData data)
        {
            Id = data.Id;
            IsFavourite = data.IsFavourite;
            // The cast is unchecked, so a contract number with no matching WorkoutType member is
            // kept as that raw value.
            WorkoutType = (WorkoutType)data.WorkoutType;
            RouteId = data.RouteId;
            RouteName = data.RouteName;
            RouteCanBeChanged = data.RouteCanBeChanged;
            AvailableVideoGenerations = data.AvailableVideoGenerations;
            UserFtp = data.UserFtp;
            FtpOverride = data.FtpOverride;
            FromInactiveTrainingPlan = data.FromInactiveTrainingPlan;
            // The challenge tile is built only when the contract has one; otherwise the property
            // stays null.
            InactiveChallenge = data.InactiveChallenge != null ? new ChallengeTileViewModel(data.InactiveChallenge) : null;
        }
    }
}
