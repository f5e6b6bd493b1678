/*
 * Wraps another activity manager and holds back the upload of a normal-phase workout until the
 * user rates perceived effort from 1 to 10 or skips the rating. UploadActivityAsync saves the
 * activity through the inner manager, then waits on a completion source kept in the single
 * pendingRating slot. SubmitPerceivedEffort and SkipPerceivedEffort complete that source when the
 * local id matches, and the upload then goes on. A new qualifying upload resolves the previous
 * wait with null, so that earlier upload continues unrated. Every other member forwards to the
 * inner manager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Activity
{
    public class RatePerceivedEffortActivityManager : IActivityManager, ICachedData
    {
        private const int MinPerceivedEffort = 1;
        private const int MaxPerceivedEffort = 10;

        private readonly IActivityManager inner;
        private readonly IUserSettingsManager userSettingsManager;

        /// <summary>
        /// Holds the one activity awaiting a rating and the source its upload waits on; null when
        /// nothing is pending.
        /// </summary>
        private (ITrainingActivity Activity, TaskCompletionSource<int?> Source)? pendingRating;

        public RatePerceivedEffortActivityManager(IActivityManager inner, IUserSettingsManager userSettingsManager)
        {
            this.inner = inner ?? throw new ArgumentNullException(nameof(inner));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
        }

        /// <summary>
        /// The setting is read on every upload call, so a change applies to the next upload.
        /// </summary>
        private bool IsSurveyEnabled => userSettingsManager.GetRemoteSettings().ShowPerceivedEffortSurvey;

        public async Task<string> UploadActivityAsync(
            [NotNull] ITrainingActivity trainingActivity,
            CancellationToken ct)
        {
            if (trainingActivity == null) throw new ArgumentNullException(nameof(trainingActivity));

            // Warm-up and cool-down activities, non-workouts, or a survey switched off remotely are uploaded
            // at once without waiting.
            if (trainingActivity.ActivityPhase != ActivityPhase.Normal ||
                !trainingActivity.IsWorkout ||
                !IsSurveyEnabled)
            {
                return await inner.UploadActivityAsync(trainingActivity, ct);
            }

            // RunContinuationsAsynchronously stops the waiting upload from resuming inline inside
            // SubmitPerceivedEffort or SkipPerceivedEffort, so those calls return their bool
            // first.
            var ratingSource = new TaskCompletionSource<int?>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Overwriting the slot without this would leave the earlier upload waiting forever;
            // resolving it with null lets that upload proceed unrated.
            pendingRating?.Source.TrySetResult(null);
            pendingRating = (trainingActivity, ratingSource);

            try
            {
                // The activity is saved through the inner manager before the wait, so it is
                // persisted even if no rating ever arrives.
                await inner.SaveAsync(trainingActivity, ct);

                // Cancelling ct cancels the rating wait; disposing the registration on exit stops
                // later cancellation from touching the source.
                await using (ct.Register(() => ratingSource.TrySetCanceled(ct)))
                {
                    try
                    {
                        // A rating, a skip, replacement by a newer upload or cancellation all end
                        // the wait; the empty catch lets a cancelled wait still reach the upload
                        // below, which gets the same token.
                        await ratingSource.Task;
                    }
                    catch (Exception)
                    {
                    }

                    return await inner.UploadActivityAsync(trainingActivity, ct);
                }
            }
            finally
            {
                // Clears the slot only if it still holds this call's source, so a newer upload
                // that replaced it keeps its pending rating.
                if (ReferenceEquals(pendingRating?.Source, ratingSource)) pendingRating = null;
            }
        }

        /// <summary>
        /// False when nothing is pending, because a null tuple gives a null id that never equals a
        /// Guid.
        /// </summary>
        public bool IsAwaitingRating(Guid localId) => pendingRating?.Activity.LocalId == localId;

        public bool SubmitPerceivedEffort(Guid localId, int perceivedEffort)
        {
            // For example, 0 or 11 throw, while 1 and 10 are accepted.
            if (perceivedEffort is < MinPerceivedEffort or > MaxPerceivedEffort)
                throw new ArgumentOutOfRangeException(nameof(perceivedEffort), perceivedEffort,
                    $"Perceived effort must be between {MinPerceivedEffort} and {MaxPerceivedEffort}.");

            // Returns false without storing anything when no rating is pending or the id belongs
            // to another activity.
            if (pendingRating is not { } pending || pending.Activity.LocalId != localId) return false;

            // The rating is set on the activity before the source completes, so the resumed upload
            // sends the rated activity.
            pending.Activity.RateOfPerceivedExertion = perceivedEffort;
            // False if the source was already completed, for instance by a skip or by a newer
            // upload.
            return pending.Source.TrySetResult(perceivedEffort);
        }

        public bool SkipPerceivedEffort(Guid localId)
        {
            if (pendingRating is { } pending && pending.Activity.LocalId == localId)
            {
                return pending.Source.TrySetResult(null);
            }

            return false;
        }

        public void ClearCachedData() => inner.ClearCachedData();

        public Task<string> TryReuploadActivityAsync(Guid localId, CancellationToken ct)
            => inner.TryReuploadActivityAsync(localId, ct);

        public Task SaveAsync(ITrainingActivity activity, CancellationToken ct = default)
            => inner.SaveAsync(activity, ct);

        public string GetServerId(Guid localId) => inner.GetServerId(localId);

        public ActivityUploadState GetActivityUploadState(Guid localId) => inner.GetActivityUploadState(localId);
    }
}
