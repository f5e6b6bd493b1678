/*
 * Copies the route, FTP and available video generation values from power control workout contract
 * data into a content view model. A null contract throws ArgumentNullException before any value is
 * set.
 */
using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using Sydenor.Backend.ContentProvider.Model;
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Workout.ControlWorkout.Model
{
    public class PowerControlWorkoutButtonsViewModel : IContentData
    {
        /// <summary>
        /// Only RouteName has a setter, so it can change after construction while the other values
        /// keep what the contract gave.
        /// </summary>
        public string RouteName { get; set; }
        public int RouteId { get; }
        public int Ftp { get; }
        public HashSet<int> AvailableVideoGenerations { get; }

        public PowerControlWorkoutButtonsViewModel(PowerControlWorkoutButtonsViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            RouteId = data.RouteId;
            RouteName = data.RouteName;
            Ftp = data.Ftp;
            AvailableVideoGenerations = data.AvailableVideoGenerations;
        }
    }
}
