using System;
using Sydenor.UI.Sys.GraphicQuality;
using NLog;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;

namespace Sydenor.UI.Training.AR
{
    /// <summary>
    /// Controls the maximum number of riders in AR.
    /// </summary>
    public class VisibleModelCountController : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Duration of low memory warning mode in seconds.
        /// </summary>
        private const int LowMemoryWarningModeDuration = 30;

        /// <summary>
        /// Minimum number of visible models after low memory warning.
        /// </summary>
        private const int LowMemoryMinimumVisibleRiderModels = 15;

        /// <summary>
        /// How much the visible models limit is increased.
        /// </summary>
        private const int IncreaseModelCountStep = 1;

        /// <summary>
        /// Number of visible riders to show on game start.
        /// </summary>
        private int DefaultVisibleRiderModels => Platform.IsDesktop ? 25 : LowMemoryMinimumVisibleRiderModels;

        /// <summary>
        /// How much time must pass between the model count increases.
        /// </summary>
        private double IncreaseModelCountInterval => Platform.IsDesktop ? 1 : 2;

        /// <summary>
        /// NLog logger.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// TrainingARController reference.
        /// </summary>
        private TrainingARController arController;

        /// <summary>
        /// Maximum number of riders allowed in AR by graphics settings.
        /// </summary>
        private int maximumVisibleRiderModels;

        /// <summary>
        /// Time since last model limit increase check.
        /// </summary>
        private TimeSpan? lastIncreaseCheckTimestamp;

        /// <summary>
        /// Is low memory warning in progress?
        /// </summary>
        private bool lowMemoryWarningMode;

        /// <summary>
        /// Time since the low memory warning was first received.
        /// </summary>
        private TimeSpan? lowMemoryWarningTimestamp;

        /// <summary>
        /// Maximum number of visible models after a low memory warning.
        /// </summary>
        private int lowMemoryMaximumVisibleRiderModels;

        /// <summary>
        /// Cached once, so every later Update assumes the controller sits on the same GameObject;
        /// without it Update does nothing.
        /// </summary>
        void Awake()
        {
            arController = GetComponent<TrainingARController>();
            // Static event subscription; the matching removal in OnDestroy keeps a destroyed
            // component from receiving callbacks.
            LowMemoryWarning.lowMemory += OnLowMemoryWarning;
        }

        void OnDestroy()
        {
            LowMemoryWarning.lowMemory -= OnLowMemoryWarning;
        }

        void Update()
        {
            if (arController == null)
            {
                return;
            }

            // Order matters: an expired low-memory mode is cleared before the maximum is
            // recomputed, and the limit is adjusted only after the maximum is current.
            UpdateLowMemoryWarningMode();
            UpdateMaximumVisibleRiderModels();
            UpdateVisibleModelsLimit();
        }

        private void UpdateLowMemoryWarningMode()
        {
            // Low-memory mode lasts LowMemoryWarningModeDuration seconds counted from the latest
            // warning, because each new warning resets the timestamp.
            if (!lowMemoryWarningMode ||
                lowMemoryWarningTimestamp == null ||
                Clock.SecondsSince(lowMemoryWarningTimestamp.Value) < LowMemoryWarningModeDuration)
            {
                return;
            }

            lowMemoryWarningMode = false;
            // Zero is safe here only because the cap is applied while lowMemoryWarningMode is
            // true.
            lowMemoryMaximumVisibleRiderModels = 0;

            Log.Info("Low memory warning mode finished.");
        }

        private void UpdateMaximumVisibleRiderModels()
        {
            // Read every frame, so a change to the graphics settings takes effect without a
            // restart.
            int newMaximumVisibleModels = GraphicsQualityController.SharedInstance.MaximumVisibleRiderModels;

            // apply low memory warning mode's limits if needed
            if (lowMemoryWarningMode)
            {
                // The low-memory cap can only lower the settings maximum, never raise it.
                newMaximumVisibleModels = Math.Min(newMaximumVisibleModels, lowMemoryMaximumVisibleRiderModels);
            }

            if (maximumVisibleRiderModels != newMaximumVisibleModels)
            {
                maximumVisibleRiderModels = newMaximumVisibleModels;
                Log.Info($"Set number of maximum visible riders to {newMaximumVisibleModels}");
            }
        }

        private void UpdateVisibleModelsLimit()
        {
            // set default visible models on game start
            if (arController.VisibleModelsLimit == 0)
            {
                // Zero means no limit has been set yet, so the platform default is used: 25 on
                // desktop, 15 elsewhere.
                arController.VisibleModelsLimit = DefaultVisibleRiderModels;
            }

            // increase model limit if possible
            if (arController.VisibleModelsLimit < maximumVisibleRiderModels &&
                arController.VisibleModelsLimit == arController.VisibleModels)
            {
                // The limit grows by one step per interval (1 s on desktop, 2 s elsewhere) and
                // only once every allowed model is already visible. For example, going from 15 to
                // 25 on desktop takes about 10 seconds.
                if (lastIncreaseCheckTimestamp == null ||
                    Clock.SecondsSince(lastIncreaseCheckTimestamp.Value) > IncreaseModelCountInterval)
                {
                    arController.VisibleModelsLimit = Math.Min(
                        maximumVisibleRiderModels,
                        arController.VisibleModelsLimit + IncreaseModelCountStep
                    );
                    lastIncreaseCheckTimestamp = Clock.Now;
                }
            }
            else
            {
                // if we reduced maximum visible models, the visible models limit needs to reflect this
                if (arController.VisibleModelsLimit > maximumVisibleRiderModels)
                {
                    // Lowering takes effect at once, unlike raising, which is throttled.
                    arController.VisibleModelsLimit = maximumVisibleRiderModels;
                }
            }
        }

        private void OnLowMemoryWarning()
        {
            // Warnings that arrive before Awake has found the controller are ignored.
            if (arController == null)
            {
                return;
            }
            lowMemoryWarningMode = true;
            lowMemoryWarningTimestamp = Clock.Now;

            // limit visible models to 2/3 first, maximum LowMemoryMinimumVisibleRiderModels
            int targetMaximumVisibleModels = arController.VisibleModels * 2 / 3;
            // The cap is two thirds of the models visible now, but never below 15. For example, 30
            // visible gives 20 and 18 visible gives 15 (18 * 2 / 3 = 12, raised to 15). Integer
            // division rounds down.
            lowMemoryMaximumVisibleRiderModels = Math.Max(LowMemoryMinimumVisibleRiderModels, targetMaximumVisibleModels);

            Log.Info($"Maximum number of rider models limited to {lowMemoryMaximumVisibleRiderModels} because of low memory warning.");
        }
    }
}
