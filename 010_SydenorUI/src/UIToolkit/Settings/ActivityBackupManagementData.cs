/*
 * Flattens an uploaded activity record into the values one backup row displays, along with the
 * action its button runs.
 */
using System;
using Sydenor.Backend.Activity.Model.Upload;

namespace Sydenor.UI.UIToolkit.Settings
{
	public class ActivityBackupManagementData
	{
		public DateTime Timestamp { get; }
		public string ActivityType { get; }
		public string ActivityName { get; }
		public Action OnClickAction { get; }

		public ActivityBackupManagementData(ActivityUploadData data, Action onClickAction)
		{
			Timestamp = data.Attributes.StartDateUtc;
			ActivityType = ResolveType(data);
			ActivityName = data.Attributes.Title;
			OnClickAction = onClickAction;
		}

		/// <summary>
		/// Type precedence: an attached event wins, then a workout; with neither, the type is the
		/// literal "ROUTE".
		/// </summary>
		private static string ResolveType(ActivityUploadData data)
		{
			if (data.Event != null)
				return data.Event.Type.ToString();
			
			return data.Workout == null ? "ROUTE" : data.Workout.Type.ToString();
		}
	}
}
