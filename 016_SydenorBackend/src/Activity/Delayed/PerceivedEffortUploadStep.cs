using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Activity.Delayed {
	/// <summary>
	/// Asks the rider for a 1–10 effort rating before upload; only one rating can be pending at a
	/// time.
	/// </summary>
	public class PerceivedEffortUploadStep : IActivityUploadStep {
		public const int MinPerceivedEffort = 1;
		public const int MaxPerceivedEffort = 10;

		private readonly IUserSettingsManager userSettingsManager;
		private (ITrainingActivity Activity, TaskCompletionSource<int?> Source)? pendingRating;

		public PerceivedEffortUploadStep(IUserSettingsManager userSettingsManager) {
			this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
		}

		public bool ShouldRun(ITrainingActivity activity) {
			// Runs only for workouts in the main (Normal) phase, and only while the remote setting turns the
			// survey on.
			return activity.ActivityPhase == ActivityPhase.Normal && activity.IsWorkout && userSettingsManager.GetRemoteSettings().ShowPerceivedEffortSurvey;
		}

		public async Task RunAsync(ITrainingActivity activity, CancellationToken ct) {
			if (activity is null)
				throw new ArgumentNullException(nameof(activity));

			// Asynchronous continuations keep the UI thread that calls Submit from running the
			// upload inline.
			var ratingSource = new TaskCompletionSource<int?>(TaskCreationOptions.RunContinuationsAsynchronously);
			// A newer call replaces any earlier pending rating and releases it unrated, so the
			// earlier upload goes on.
			pendingRating?.Source.TrySetResult(null);
			pendingRating = (activity, ratingSource);

			var responseTask = ratingSource.Task;
			await using CancellationTokenRegistration cancellationRegistration = ct.Register(() => ratingSource.TrySetCanceled(ct));

			try {
				await responseTask;
			}
			finally {
				// Clears the slot only if it still holds this call's source, so a newer pending
				// rating is left in place.
				if (ReferenceEquals(pendingRating?.Source, ratingSource))
					pendingRating = null;
			}
		}

		public bool IsAwaitingRating(Guid localId) {
			return pendingRating?.Activity.LocalId == localId;
		}

		/// <summary>
		/// Returns false when there is no pending rating for <paramref name="localId"/>.
		/// </summary>
		public bool SubmitPerceivedEffort(Guid localId, int perceivedEffort) {
			if (perceivedEffort < MinPerceivedEffort || perceivedEffort > MaxPerceivedEffort)
				throw new ArgumentOutOfRangeException(nameof(perceivedEffort), perceivedEffort, $"Perceived effort must be between {MinPerceivedEffort} and {MaxPerceivedEffort}.");

			// Only the activity whose rating is pending can be rated; an unknown id returns false.
			if (pendingRating is not var (activity, source) || activity.LocalId != localId)
				return false;

			// Set before the result so the activity already has the rating when the waiting upload
			// resumes.
			activity.RateOfPerceivedExertion = perceivedEffort;
			// Returns false if the rating was already given, skipped or cancelled.
			return source.TrySetResult(perceivedEffort);
		}

		/// <summary>See <see cref="SubmitPerceivedEffort"/> for the meaning of the return value.</summary>
		public bool SkipPerceivedEffort(Guid localId) {
			// Ends the wait with no rating, leaving RateOfPerceivedExertion untouched.
			return pendingRating is var (activity, source) && activity.LocalId == localId && source.TrySetResult(null);
		}
	}
}
