/*
 * Wraps an activity manager so that optional steps can enrich an activity before it is uploaded.
 * UploadActivityAsync keeps the steps whose ShouldRun accepts the activity and starts them. While
 * they run, it saves the activity through the inner manager, then waits for every step and hands
 * the upload to the inner manager. A step that fails is logged and ignored, so the activity is
 * uploaded without that step's result. Every other member passes straight through to the inner
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Activity.Delayed {
	public class DelayedActivityManager : IActivityManager, ICachedData {
		private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
		private readonly IActivityManager inner;
		private readonly IReadOnlyList<IActivityUploadStep> steps;

		public DelayedActivityManager(IActivityManager inner, params IActivityUploadStep[] steps) {
			this.inner = inner ?? throw new ArgumentNullException(nameof(inner));
			this.steps = steps ?? throw new ArgumentNullException(nameof(steps));
		}

		public async Task<string> UploadActivityAsync(ITrainingActivity trainingActivity, CancellationToken ct) {
			if (trainingActivity is null)
				throw new ArgumentNullException(nameof(trainingActivity));

			IActivityUploadStep[] activeSteps = steps.Where(step => step.ShouldRun(trainingActivity)).ToArray();
			if (activeSteps.Length == 0)
				return await inner.UploadActivityAsync(trainingActivity, ct);

			using var stepsSource = CancellationTokenSource.CreateLinkedTokenSource(ct);
			// Steps start before the save so they run alongside it; their linked token also
			// cancels them when ct is cancelled.
			Task[] stepTasks = activeSteps.Select(step => RunStepAsync(step, trainingActivity, stepsSource.Token)).ToArray();

			try {
				await inner.SaveAsync(trainingActivity, ct);
				await Task.WhenAll(stepTasks);
			}
			catch {
				// If the save fails, steps still running are cancelled before the exception
				// propagates, so none keep working on an activity whose upload was abandoned.
				stepsSource.Cancel();
				throw;
			}

			return await inner.UploadActivityAsync(trainingActivity, ct);
		}

		private static async Task RunStepAsync(IActivityUploadStep step, ITrainingActivity activity, CancellationToken ct) {
			try {
				await step.RunAsync(activity, ct);
			}
			catch (Exception ex) when (ex is not OperationCanceledException || !ct.IsCancellationRequested) {
				Log.Warn(ex,
					"Activity upload step failed, uploading the activity without its result [Step: {Step}, LocalId: {LocalId}, Cause: {Message}]",
					step.GetType().Name, activity.LocalId, ex.Message);
			}
		}

		public void ClearCachedData() {
			inner.ClearCachedData();
		}

		public Task<string> TryReuploadActivityAsync(Guid localId, CancellationToken ct) {
			return inner.TryReuploadActivityAsync(localId, ct);
		}

		public Task SaveAsync(ITrainingActivity activity, CancellationToken ct = default) {
			return inner.SaveAsync(activity, ct);
		}

		public string GetServerId(Guid localId) {
			return inner.GetServerId(localId);
		}

		public ActivityUploadState GetActivityUploadState(Guid localId) {
			return inner.GetActivityUploadState(localId);
		}
	}
}
