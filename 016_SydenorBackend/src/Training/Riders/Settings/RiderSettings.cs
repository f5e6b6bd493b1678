/*
 * Abstract base shared by the real and artificial rider settings, holding bike physics properties,
 * weight and avatar setup.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Training.Physics;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public abstract class RiderSettings
    {
        public BikePhysicalModelProperties BikePhysicalModelProperties;

        public double Weight;

        public UserAvatarSetup AvatarSetup;
    }
}
