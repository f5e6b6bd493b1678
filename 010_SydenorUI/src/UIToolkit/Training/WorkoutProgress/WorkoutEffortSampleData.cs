/*
 * Holds power and heart-rate samples as lists of 2D points; both start empty and, as public
 * fields, can be filled or replaced by any caller.
 */
using System.Collections.Generic;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Device;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Training.WorkoutProgress
{
    public class WorkoutEffortSampleData
    {
        public List<Vector2> PowerSamples = new List<Vector2>();
        public List<Vector2> HeartRateSamples = new List<Vector2>();
    }
}
