/*
 * Workout part of an activity upload: the workout id, its type serialized by enum name, and
 * optional FTP test result and execution data, both null unless set.
 */
using System;
using System.Text.Json.Serialization;
using Sydenor.Backend.Workout.Model;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.Upload {
	[Serializable]
	public class ActivityWorkoutUploadData {
		public string Id { get; set; }
		[JsonConverter(typeof(StringToEnumConverter<WorkoutType>))]
		public WorkoutType Type { get; set; }
		public ActivityFtpTestResultUploadData FtpTestResult { get; set; }
		public ActivityWorkoutExecutionUploadData Execution { get; set; }
	}
}
