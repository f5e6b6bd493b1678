/*
 * A free-ride training, built with the FreeRide activity type, that sets simulation resistance
 * mode in its constructor in the same way as the cooldown training.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.FreeRide;
using System;

namespace Sydenor.Backend.Training.Route
{
	public class WarmupTraining : FreeRideTraining
	{
		public WarmupTraining(FreeRideRider rider, RouteDetail routeData, Guid trainingSessionId)
			: base(rider, routeData, trainingSessionId, ActivityTrainingType.FreeRide)
		{
			InitializeControlMode(ResistanceControlMode.SimMode, 0.01);
		}
	}
}
