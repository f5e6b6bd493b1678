/*
 * Builds a virtual rider from a definition. It copies the definition's identity, gender, avatar,
 * time series, FTP and weight into the rider settings and places the rider on the given route.
 * Bike physics come from the definition's avatar setup, resolved through the asset instance
 * manager.
 */
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using PeldaRia.GeoMaths;

namespace Sydenor.UI.Training.PacePartnerRiders
{
    public static class VirtualPartnerRidersFactory
    {
        public static VirtualRider CreateRider(VirtualPartnerRiderDefinition data, Trajectory route, IAssetInstanceManager assetInstanceManager) 
        {
            var settings = new VirtualRiderSettings()
            {
                RiderType = data.RiderType,
                Route = route,
                UserName = data.UserName,
                FirebaseUId = data.FirebaseUid,
                Gender = data.Gender,
                AvatarUrl = data.AvatarUrl,
                TimeSeries = data.TimeSeries,
                Ftp = data.Ftp,
                Weight = data.Weight,
                AvatarSetup = data.AvatarSetup,
                BikePhysicalModelProperties = data.AvatarSetup.GetBikePropertiesFromSetup(assetInstanceManager)
            };
            return new VirtualRider(settings);
        }
    }
}
