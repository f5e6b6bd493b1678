/*
 * Serializable button data for a power-controlled workout: route name and id, an Ftp value and
 * video generations.
 */
using System;
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Content.Response.ControlWorkout
{
	[Serializable]
	public class PowerControlWorkoutButtonsViewModelContractData : IContentViewModelContractData
	{
		public string RouteName { get; set; }

		public int RouteId { get; set; }

		public int Ftp { get; set; }

		/// <summary>
		/// A set, so no generation appears twice.
		/// </summary>
		public HashSet<int> AvailableVideoGenerations { get; set; }
	}
}
