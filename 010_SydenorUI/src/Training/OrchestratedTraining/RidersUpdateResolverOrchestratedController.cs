/*
 * Keeps a RidersUpdateResolver in step with the training's riders and runs it on every
 * orchestrated update. The constructor adds the riders already present and subscribes to rider
 * added and removed events; Dispose unsubscribes. The AR riders and the route segments controller
 * can be supplied later; until then, each update passes null keys and false for segment-rider
 * hiding.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.Training.RouteSegments;
using PeldaRia.AR;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;

namespace Sydenor.UI.Training.OrchestratedTraining;

public class RidersUpdateResolverOrchestratedController : IOrchestratedController, IOrchestratedUpdatable, IDisposable
{
    #region Properties

    public RidersUpdateResolver UpdateResolver { get; }

    #endregion

    #region Private Fields

    private readonly IOrchestratedTraining training;
    /// <summary>
    /// Null when the training is not a GroupRideTraining, in which case the leader id sent is -1.
    /// </summary>
    private readonly GroupRideTraining groupRideTraining;
    private RouteSegmentsController routeSegmentsController;
    private IReadOnlyDictionary<int, ARLaneObject> arRiders;

    #endregion

    #region Constructor

    public RidersUpdateResolverOrchestratedController(
        IOrchestratedTraining training,
        TrainingScreenSettings settings,
        IFeatureFlagManager featureFlagManager
    )
    {
        this.training = training;
        this.groupRideTraining = training as GroupRideTraining;

        this.UpdateResolver = new RidersUpdateResolver(settings, featureFlagManager);

        this.training.RiderAdded += this.UpdateResolver.AddRider;
        this.training.RiderRemoved += this.UpdateResolver.RemoveRider;

        // Adds the riders present at construction, since the events only report later changes.
        foreach (IRouteRider rider in this.training.AllRiders)
        {
            this.UpdateResolver.AddRider(rider);
        }
    }

    #endregion

    #region Methods

    public void AddArRiders(IReadOnlyDictionary<int, ARLaneObject> arRiders)
    {
        this.arRiders = arRiders;
    }

    public void AddRouteSegmentsController(RouteSegmentsController routeSegmentsController)
    {
        this.routeSegmentsController = routeSegmentsController;
    }

    #endregion

    #region IOrchestratedUpdatable

    public void OrchestratedUpdate()
    {
        // The third argument is true only when a segments controller exists and reports that it
        // cannot show segment riders. A missing controller counts as false, and a missing leader
        // gives -1.
        this.UpdateResolver.Update(
            this.training.MainRider.Id,
            this.groupRideTraining?.Leader?.Id ?? -1,
            this.routeSegmentsController?.CanShowRouteSegmentRiders == false,
            this.arRiders?.Keys
        );
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
        this.training.RiderAdded -= this.UpdateResolver.AddRider;
        this.training.RiderRemoved -= this.UpdateResolver.RemoveRider;
    }

    #endregion
}
