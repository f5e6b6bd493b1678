/*
 * Addresses the workout detail screen with a workout-id parameter and, for workouts from an
 * inactive training plan, an extra true flag.
 */
using System;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Workout.Content
{
	public class WorkoutDetailScreenAddress : BaseScreenAddress
	{
		public new static readonly IScreenAddress Any = new BasicScreenAddress(ScreenType.WorkoutDetailScreen);

		public const string WorkoutIdParamName = "workout-id";
		public const string FromInactiveTrainingPlanParam = "workout-from-inactive-training-plan";
		public int WorkoutId { get; }

		/// <summary>
		/// The lambda, invoked at once, adds the optional flag inside the base call; when false the
		/// flag is omitted rather than set to false.
		/// </summary>
		public WorkoutDetailScreenAddress(int workoutId, bool isFromInactiveTrainingPlan = false) : base(ScreenType.WorkoutDetailScreen, new Func<AddressParameters>(() =>
			{
				var builder = AddressParameters.Builder().Add(WorkoutIdParamName, workoutId);
				if(isFromInactiveTrainingPlan)
					builder.Add(FromInactiveTrainingPlanParam, true);
				return builder.Build();
			}).Invoke())
		{
			WorkoutId = workoutId;
		}
	}
}
