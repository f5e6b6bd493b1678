/*
 * Copies the route and available video generation values from slope control workout contract data
 * into a content view model. Unlike the power variant, it has no FTP value.
 */
using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using Sydenor.Backend.ContentProvider.Model;
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Workout.ControlWorkout.Model
{
    public class SlopeControlWorkoutButtonsViewModel : IContentData
    {
        /// <summary>
        /// RouteName is the only settable value, so it can be changed after construction.
        /// </summary>
        public string RouteName { get; set; }
        public int RouteId { get; }
        public HashSet<int> AvailableVideoGenerations { get; }

        public SlopeControlWorkoutButtonsViewModel(SlopeControlWorkoutButtonsViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            RouteId = data.RouteId;
            RouteName = data.RouteName;
            AvailableVideoGenerations = data.AvailableVideoGenerations;
        }
    }
}
