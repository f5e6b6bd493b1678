/*
 * Carries the route id to set for a workout.
 */
using System;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class UpdateRouteForWorkoutRequestBody
{
  public int RouteId { get; set; }
}
