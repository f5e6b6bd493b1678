/*
 * Serializable tile for a control workout: a name, an image and the action run on click.
 */
using System;
using SoldeTia.Bff.Model.Basic;

namespace SoldeTia.Bff.Model.Content.Response.ControlWorkout
{
	[Serializable]
	public class ControlWorkoutTileViewModelContractData : IContentViewModelContractData
	{
		public string Name { get; set; }

		public string ImageUrl { get; set; }

		public RemoteAppActionContractData OnClickAction { get; set; }
	}
}
