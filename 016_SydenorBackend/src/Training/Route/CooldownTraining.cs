/*
 * A free-ride training, built with the FreeRide activity type, that switches to simulation
 * resistance mode as soon as it is constructed.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.FreeRide;
using System;

namespace Sydenor.Backend.Training.Route
{
	public sealed class CooldownTraining : FreeRideTraining
	{
		public CooldownTraining(FreeRideRider rider, RouteDetail routeData, Guid trainingSessionId)
			: base(rider, routeData, trainingSessionId, ActivityTrainingType.FreeRide)
		{
			InitializeControlMode(ResistanceControlMode.SimMode, 0.01);
		}
	}
}
