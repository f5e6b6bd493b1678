/*
 * Builds the training map and reports to the orchestrator when it is ready. Init stamps the start
 * time and creates a "Map" GameObject with a TrainingMapController. It initializes the controller
 * first with the route geometry, an error callback and the ride-screen variant, then with the
 * training, the friends and the group leader id. PreparationStatus reads the error flag, the map
 * controller's own IsPrepared flag and a 40-second timeout counted from Init.
 */
using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;
using Sydenor.UI.Training.Map;
using PeldaRia.Utils.Clocks;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class MapOrchestratedController :
        IOrchestratedController,
        IOrchestratedPreparable
    {
        public TrainingMapController TrainingMapController { get; private set; }
        
        private readonly TrainingScreenSettings settings;
        private readonly RouteTraining training;

        private readonly RideScreenVariant rideScreenVariant;
        
        /// <summary>
        /// Set by the callback handed to the map controller; once set, it is never cleared.
        /// </summary>
        private bool hasMapError = false;
        private TimeSpan? startInitTimestamp = null;

        private const float PrepareTimeout = 40f;

        public OrchestratedPreparationStatus PreparationStatus
        {
            get
            {
                // A map error outranks everything, even a map that reports prepared. For example,
                // with the error set and IsPrepared true, the status is MapError.
                if(hasMapError)
                {
                    return OrchestratedPreparationStatus.MapError;
                }

                if (IsPrepared)
                {
                    return OrchestratedPreparationStatus.Success;
                }

                if (HasTimedOut)
                {
                    return OrchestratedPreparationStatus.MapTimeout;
                }
                
                return OrchestratedPreparationStatus.Preparing;
            }
        }
        
        private bool IsPrepared => TrainingMapController != null && TrainingMapController.IsPrepared;

        /// <summary>
        /// False before Init. After Init it is true only while the map is unprepared and more than
        /// 40 seconds have passed: 41 s unprepared gives MapTimeout, 39 s gives Preparing.
        /// </summary>
        private bool HasTimedOut => !IsPrepared && startInitTimestamp.HasValue && PrepareTimeout < Clock.SecondsSince(startInitTimestamp.Value);

        public MapOrchestratedController(
            TrainingScreenSettings settings,
            RouteTraining training)
        {
            this.settings = settings;
            this.training = training;
            rideScreenVariant = settings.ToRideScreenVariant();
        }

        public void Init()
        {
            startInitTimestamp = Clock.Now;
            
            var trainingMapController = new GameObject("Map");
            TrainingMapController = trainingMapController.AddComponent<Map.TrainingMapController>();
            TrainingMapController.Initialize(settings.Route.Geometry, 
                () =>
                    {
                        hasMapError = true;
                    },
                rideScreenVariant);

            TrainingMapController.InitTraining(training, settings.Friends, settings.GroupRide?.LeaderId);
        }


        public void Dispose()
        {
            if (TrainingMapController != null)
            {
                UnityEngine.Object.Destroy(TrainingMapController.gameObject);
                TrainingMapController = null;
            }
        }
    }
}
