/*
 * Builds RideTutorialData, either as a fixed default or by mapping BFF tutorial contract data.
 * Unknown enum values fall back to the Default rider and the Route entity.
 */
namespace Sydenor.Backend.Tutorial {
    using SoldeTia.Bff.Model.Response;
    using Sydenor.Backend.Tutorial.Model;

    public static class RideTutorialUtils {
        /// <summary>
        /// Fixed fallback: the default rider on the route with id "93394".
        /// </summary>
        public static RideTutorialData CreateDefaultData() => new RideTutorialData {
            RiderType = RideTutorialRiderType.Default,
            EntityType = RideTutorialEntityType.Route,
            EntityId = 93394.ToString()
        };

        /// <summary>
        /// A null contract yields null instead of the default data; the entity id is copied
        /// unchanged.
        /// </summary>
        public static RideTutorialData ToData(this TutorialRideContractData contractData) {
            if (contractData == null) {
                return null;
            }

            return new RideTutorialData {
                RiderType = contractData.RiderType.ToType(),
                EntityType = contractData.EntityType.ToType(),
                EntityId = contractData.EntityId
            };
        }

        /// <summary>
        /// Each named rider type maps one to one; any other value becomes Default.
        /// </summary>
        private static RideTutorialRiderType ToType(this TutorialRideRiderType type) {
            switch (type) {
                case TutorialRideRiderType.Adventure: return RideTutorialRiderType.Adventure;
                case TutorialRideRiderType.Training: return RideTutorialRiderType.Training;
                case TutorialRideRiderType.Social: return RideTutorialRiderType.Social;
                case TutorialRideRiderType.Triathlon: return RideTutorialRiderType.Triathlon;
                default: return RideTutorialRiderType.Default;
            }
        }
        
        /// <summary>
        /// Route and Workout map directly; any other value is treated as Route.
        /// </summary>
        private static RideTutorialEntityType ToType(this TutorialRideEntityType type) {
            switch (type) {
                case TutorialRideEntityType.Route: return RideTutorialEntityType.Route;
                case TutorialRideEntityType.Workout: return RideTutorialEntityType.Workout;
                default: return RideTutorialEntityType.Route;
            }
        } 
    }
}
