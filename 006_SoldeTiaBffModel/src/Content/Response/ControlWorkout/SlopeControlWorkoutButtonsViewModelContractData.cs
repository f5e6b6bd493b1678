/*
 * Serializable button data for a slope-controlled workout: route name, route id and a set of
 * available video generations, without duplicates.
 */
using System;
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Content.Response.ControlWorkout
{
	[Serializable]
	public class SlopeControlWorkoutButtonsViewModelContractData : IContentViewModelContractData
	{
		public string RouteName { get; set; }

		public int RouteId { get; set; }

		public HashSet<int> AvailableVideoGenerations { get; set; }
	}
}
