/*
 * Extends the real rider settings with a route trajectory and two optional preset ids, one male
 * and one female, both null unless set.
 */
using PeldaRia.GeoMaths;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Career;
using Sydenor.Backend.Avatar.Model;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class BaseRouteRiderSettings : RealRiderSettings
    {
        public Trajectory Route { get; set; }
        public int? ForceMalePresetId { get; set; } = null;
        public int? ForceFemalePresetId { get; set; } = null;
    }
}
