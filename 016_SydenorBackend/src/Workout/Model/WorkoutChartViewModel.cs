/*
 * Copies a workout-chart contract into an immutable view model, rejecting null data. It exposes
 * the route, the workout type, the FTP-test flag, the user's FTP, override and weight, the total
 * duration, and the segment list the chart is drawn from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.Workout;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutChartViewModel : IContentData
    {
        public int Id { get; }

        public int RouteId { get; }

        public bool RouteCanBeChanged { get; }
        
        public WorkoutType WorkoutType { get; }
        public bool IsFtpTest { get; }

        public int UserFtp { get; }

        public int? FtpOverride { get; }
        
        public float UserWeight { get; }

        public float Duration { get; }
        public IReadOnlyList<WorkoutSegment> Segments { get; }

        public WorkoutChartViewModel(WorkoutChartViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }
                
            Id = data.Id;
            RouteId = data.RouteId;
            RouteCanBeChanged = data.RouteCanBeChanged;
            WorkoutType = (WorkoutType)data.WorkoutType;
            IsFtpTest = data.IsFtpTest;
            UserFtp = data.UserFtp;
            FtpOverride = data.FtpOverride;
            // Weight and duration are narrowed to float, so very precise contract values lose
            // their last digits.
            UserWeight = (float) data.UserWeight;
            Duration = (float) data.Duration;
            // Each contract segment becomes a new WorkoutSegment. A null list stays null rather
            // than becoming empty.
            Segments = data.Segments?.Select(s => new WorkoutSegment(s)).ToList();
        }
    }
}
