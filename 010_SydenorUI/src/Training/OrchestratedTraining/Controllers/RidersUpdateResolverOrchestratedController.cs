/*
 * Abstract base that builds a riders update resolver from the screen settings and feature flags,
 * and holds a map of AR lane objects keyed by int for subclasses. The map is null until
 * AddArRiders is called, and each call replaces the previously stored reference.
 */
using System.Collections.Generic;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public abstract class RidersUpdateResolverOrchestratedController : IOrchestratedController
    {
        public RidersUpdateResolver UpdateResolver { get; }

        /// <summary>
        /// Holds the caller's dictionary reference, so changes the caller makes to it are seen
        /// here.
        /// </summary>
        protected IReadOnlyDictionary<int, global::PeldaRia.AR.ARLaneObject> arRiders;

        public RidersUpdateResolverOrchestratedController(TrainingScreenSettings settings, IFeatureFlagManager featureFlagManager)
        {
            UpdateResolver = new RidersUpdateResolver(settings, featureFlagManager);
        }

        public void AddArRiders(IReadOnlyDictionary<int, global::PeldaRia.AR.ARLaneObject> arRiders)
        {
            this.arRiders = arRiders;
        }
    }
}
