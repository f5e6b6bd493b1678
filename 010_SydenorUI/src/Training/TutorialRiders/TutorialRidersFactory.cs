/*
 * Builds three tutorial riders from the first three pace-partner avatar templates, so the template
 * list needs at least three entries. Each rider takes its name, gender and colours from its
 * template and copies the main rider's FTP and weight. PacePartnerRidersFactory builds the avatar
 * setup, and the bike physics are derived from that setup. The avatar image path joins
 * AvatarUrlPath with the template's file name. Only the default cadence differs between the three
 * riders (83, 80 and 78), and they are returned in template order.
 */
using System.Collections.Generic;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Route.PacePartner;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.User;
using PeldaRia.GeoMaths;
using Color = UnityEngine.Color;

namespace Sydenor.UI.Training.TutorialRiders
{
    public static class TutorialRidersFactory
    {
        /// <summary>
        /// Folder prefix joined with a slash to each template's avatar file name.
        /// </summary>
        private const string AvatarUrlPath = "Images/Design3/PacePartners";
        public static List<TutorialRider> CreateTutorialRiders(double mainRiderFtp, double mainRiderWeight, Trajectory route, Backend.Training.Route.IRouteMaxSpeed routeMaxSpeed, IAssetInstanceManager assetInstanceManager, RouteRider mainRider)
        {
            var templateList = PacePartnerHelper.AvailableAvatars;

            var template1 = templateList[0];
            string avatarUrl = template1.avatarUrl;
            string userName = template1.userName;
            UserGender gender = template1.gender;
            Color color = template1.color;
            Color bgColor = template1.bgColor;

            // The main rider, gender and the two template colours are passed to
            // PacePartnerRidersFactory to build the avatar setup.
            var avatarSetup1 = Training.PacePartnerRiders.PacePartnerRidersFactory.GetSetup(assetInstanceManager, mainRider, gender, color, bgColor);

            var tutorialRider1 = new TutorialRider(new TutorialRiderSettings
            {
                UserName = userName,
                Gender = gender,
                Ftp = mainRiderFtp,
                Weight = mainRiderWeight,
                DefaultCadence = 83,
                Route = route,
                RouteMaxSpeed = routeMaxSpeed,
                AvatarSetup = avatarSetup1,
                BikePhysicalModelProperties = avatarSetup1.GetBikePropertiesFromSetup(assetInstanceManager),
                AvatarUrl = $"{AvatarUrlPath}/{avatarUrl}"
            });

            var template2 = templateList[1];
            // The same locals are reused for each template in turn; they must be reassigned before
            // each rider is built.
            avatarUrl = template2.avatarUrl;
            userName = template2.userName;
            gender = template2.gender;
            color = template2.color;
            bgColor = template2.bgColor;

            var avatarSetup2 = Training.PacePartnerRiders.PacePartnerRidersFactory.GetSetup(assetInstanceManager, mainRider, gender, color, bgColor);
            var tutorialRider2 = new TutorialRider(new TutorialRiderSettings
            {
                UserName = userName,
                Gender = gender,
                Ftp = mainRiderFtp,
                Weight = mainRiderWeight,
                DefaultCadence = 80,
                Route = route,
                RouteMaxSpeed = routeMaxSpeed,
                AvatarSetup = avatarSetup2,
                BikePhysicalModelProperties = avatarSetup2.GetBikePropertiesFromSetup(assetInstanceManager),
                AvatarUrl = $"{AvatarUrlPath}/{avatarUrl}"
            });

            var template3 = templateList[2];
            avatarUrl = template3.avatarUrl;
            userName = template3.userName;
            gender = template3.gender;
            color = template3.color;
            bgColor = template3.bgColor;

            var avatarSetup3 = Training.PacePartnerRiders.PacePartnerRidersFactory.GetSetup(assetInstanceManager, mainRider, gender, color, bgColor);
            var tutorialRider3 = new TutorialRider(new TutorialRiderSettings
            {
                UserName = userName,
                Gender = gender,
                Ftp = mainRiderFtp,
                Weight = mainRiderWeight,
                DefaultCadence = 78,
                Route = route,
                RouteMaxSpeed = routeMaxSpeed,
                AvatarSetup = avatarSetup3,
                BikePhysicalModelProperties = avatarSetup3.GetBikePropertiesFromSetup(assetInstanceManager),
                AvatarUrl = $"{AvatarUrlPath}/{avatarUrl}"
            });
            
            // Riders are returned in template order, with cadences 83, 80 and 78.
            return [tutorialRider1, tutorialRider2, tutorialRider3];
        }
    }
}
