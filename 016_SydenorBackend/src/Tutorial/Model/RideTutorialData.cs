/*
 * Rider type, entity type and entity id chosen for a ride tutorial.
 */
namespace Sydenor.Backend.Tutorial.Model {
    public class RideTutorialData {
        public RideTutorialRiderType RiderType { get; set; }
        
        public RideTutorialEntityType EntityType { get; set; }
        
        public string EntityId { get; set; }
    }
}
