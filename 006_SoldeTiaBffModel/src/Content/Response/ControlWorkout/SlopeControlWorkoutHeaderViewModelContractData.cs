/*
 * Serializable header for a slope-controlled workout, holding only a title and a description.
 */
using System;

namespace SoldeTia.Bff.Model.Content.Response.ControlWorkout
{
	[Serializable]
	public class SlopeControlWorkoutHeaderViewModelContractData : IContentViewModelContractData
	{
		public string Title { get; set; }

		public string Description { get; set; }
	}
}
