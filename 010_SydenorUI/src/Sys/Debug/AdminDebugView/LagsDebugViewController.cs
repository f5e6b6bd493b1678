using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.Training.OrchestratedTraining.Controllers;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Clocks;
using UnityEngine;
using UnityEngine.Profiling;

using Caliburn.Micro;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
	/// <summary>
	/// Samples frame pacing and lag changes every frame but pushes values to the view only every
	/// 0.25 s.
	/// </summary>
	public class LagsDebugViewController : ViewController
	{
		// How strongly each new frame-time delta contributes to the exponential moving average.
		private const double JitterSmoothingFactor = 0.05;
		// Length of the window over which the peak frame time is tracked (seconds).
		private const double PeakWindow = 1.0;

		private LagsDebugView view;
		private TrainingOrchestrator trainingOrchestrator;
		private AnalyticsOrchestratedController analyticsController;

		private float nextRefreshTime;

		// Frame-pacing tracking.
		private System.TimeSpan lastFrameTimestamp;
		private double lastFrameTimeMs;
		private double jitterMs;
		private double windowPeakMs;
		private double windowStartTime;
		private double peakMs;

		// GC collection count captured when the root training workout began.
		private int gcCollectionCountBase;
		// Lags count captured when the root training workout began.
		private int lagsCountBase;
		// Whether the root training workout was active on the previous frame.
		private bool wasTrainingActive;
		// Lags count observed on the previous frame, used to detect a newly added lag.
		private int lastLagsCount;

		protected override void Awake()
		{
			base.Awake();

			view = GetComponent<LagsDebugView>();
		}

		protected override void Start()
		{
			base.Start();

			trainingOrchestrator = IoC.Get<TrainingOrchestrator>();
			// Baseline at start so the GC count is relative even before any workout.
			ResetGcCount();
		}

		private void Update()
		{
			System.TimeSpan timestamp = Clock.Now;
			UpdateFramePacing(timestamp);
			UpdateLags();

			if (Time.unscaledTime < nextRefreshTime)
			{
				return;
			}

			nextRefreshTime = Time.unscaledTime + 0.25f;

			Refresh();
		}

		private void UpdateFramePacing(System.TimeSpan now)
		{
			double nowTime = now.TotalSeconds;

			// The first frame only records the timestamp, since there is no previous frame to
			// measure against.
			if (lastFrameTimestamp == default)
			{
				lastFrameTimestamp = now;
				windowStartTime = nowTime;
				return;
			}

			double frameTimeMs = (now - lastFrameTimestamp).TotalMilliseconds;
			lastFrameTimestamp = now;

			// Jitter is the smoothed change between consecutive frame times - smooth pacing
			// produces little change so the value stays near zero even at a high frame time.
			if (lastFrameTimeMs > 0)
			{
				double delta = System.Math.Abs(frameTimeMs - lastFrameTimeMs);
				// Exponential moving average: with a factor of 0.05, a 20 ms delta on a 0 average
				// raises it to 1 ms.
				jitterMs += (delta - jitterMs) * JitterSmoothingFactor;
			}

			lastFrameTimeMs = frameTimeMs;

			// Peak over a rolling window - the current peak is kept until the window
			// elapses, after which the value captured during that window is shown.
			if (frameTimeMs > windowPeakMs)
			{
				windowPeakMs = frameTimeMs;
			}

			if (nowTime - windowStartTime >= PeakWindow)
			{
				// The shown peak is the one from the window just closed, so it updates at most
				// about once per second.
				peakMs = windowPeakMs;
				windowPeakMs = 0;
				windowStartTime = nowTime;
			}
		}

		private void UpdateLags()
		{
			AnalyticsOrchestratedController analytics = GetAnalyticsController();

			// The GC count and lags count are both relative to the moment the root training
			// workout began - their absolute values since application launch would be
			// meaningless for a specific training session.
			bool isTrainingActive = analytics != null;
			bool trainingJustStarted = isTrainingActive && !wasTrainingActive;
			if (trainingJustStarted)
			{
				ResetGcCount();
				ResetLagsCount(analytics);
			}

			int lagsCount = analytics?.LagsCount ?? 0;
			// Requires the previous frame to also be active, so the baseline capture on workout
			// start does not flash.
			if (isTrainingActive && wasTrainingActive && lagsCount > lastLagsCount)
			{
				view.FlashLag();
			}

			wasTrainingActive = isTrainingActive;
			lastLagsCount = lagsCount;
		}

		private void ResetGcCount()
		{
			gcCollectionCountBase = System.GC.CollectionCount(0);
		}

		private void ResetLagsCount(AnalyticsOrchestratedController analytics)
		{
			lagsCountBase = analytics.LagsCount;
		}

		private void Refresh()
		{
			view.SetMemory(Profiler.GetTotalAllocatedMemoryLong());
			view.SetGpuMemory(Profiler.GetAllocatedMemoryForGraphicsDriver());
			view.SetJitter(jitterMs);
			view.SetPeak(peakMs);

			// Counts only generation-0 collections since the baseline.
			view.SetGcCount(System.GC.CollectionCount(0) - gcCollectionCountBase);

			AnalyticsOrchestratedController analytics = GetAnalyticsController();
			view.SetLags(
				analytics == null
					? default(int?)
					: analytics.LagsCount - lagsCountBase);
		}

		private AnalyticsOrchestratedController GetAnalyticsController()
		{
			// Cached controller is cleared whenever the orchestrator is inactive, so a new workout
			// resolves a fresh one.
			if (trainingOrchestrator == null || !trainingOrchestrator.IsActive)
			{
				// Drop any reference to the torn-down workout's analytics controller - it is
				// destroyed together with the workout root.
				analyticsController = null;
				return null;
			}

			// Resolved lazily since it is instantiated only once the main training workout has started.
			if (analyticsController == null)
			{
				analyticsController = trainingOrchestrator.TryGetController<AnalyticsOrchestratedController>();
			}

			return analyticsController;
		}
	}
}
