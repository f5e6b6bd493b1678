/*
 * Builds computer-controlled ghost riders that ride a route alongside the main rider. CreateRiders
 * takes a clamped slice of the fixed character list. Each ghost in it gets a random cadence,
 * random skin and clothing colours, a preset chosen by gender, and the main rider's frame, wheels
 * and bike properties. CreateTutorialRiders builds three fixed characters from their own presets
 * and colours. Every ghost copies the main rider's FTP and weight, and every avatar setup comes
 * from GetSetup, which builds from a preset and then applies colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.GhostRiders;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.User;
using Consts = Sydenor.UI.Common.Consts;
using PeldaRia.GeoMaths;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Training.GhostRiders
{
    public static class GhostRidersFactory
    {
        /// <summary>
        /// One instance is shared by every random choice of cadence, skin colour and clothing
        /// colour.
        /// </summary>
        private static readonly System.Random random = new System.Random();
        /// <summary>
        /// Eleven characters in a fixed order; CreateRiders picks them by index range, so
        /// reordering or inserting entries changes which ghosts a given from/to produces.
        /// </summary>
        private static readonly List<(string name, UserGender gender)> Characters = new List<(string name, UserGender gender)>
        {
            ("Adam", UserGender.Male),
            ("Tina", UserGender.Female),
            ("Dan", UserGender.Male),
            ("Lauren", UserGender.Female),
            ("Simon", UserGender.Male),
            ("Mia", UserGender.Female),
            ("Frank", UserGender.Male),
            ("Emily", UserGender.Female),
            ("Henry", UserGender.Male),
            ("Olivia", UserGender.Female),
            ("David", UserGender.Male),
        };

        /// <summary>
        /// Only the three tutorial characters have a preset id; any other name gives null.
        /// </summary>
        private static string TutorialPresetId(string name)
        {
            return name switch
            {
                "Lauren" => "6",
                "Frank" => "27",
                "David" => "45",
                _ => null,
            };
        }

        public static List<GhostRider> CreateRiders(
            double mainRiderFtp, double mainRiderWeight, Trajectory route, IRouteMaxSpeed routeMaxSpeed, int from, int to,
            UserAvatarSetup mainRiderAvatarSetup,
            IAssetInstanceManager assetInstanceManager,
            IUserAvatarManager userAvatarManager)
        {
            // Both bounds are clamped to the list, so from >= to yields an empty list and a range
            // reaching past the end is cut short at the last character.
            var start = UnityEngine.Mathf.Clamp(from, 0, Characters.Count);
            // With from = 8 and to = 15, start is 8 and the count is clamped from 7 down to the 3
            // remaining entries, which gives Henry, Olivia and David. Cadence is drawn from 70 to
            // 89, because the upper bound of Random.Next is exclusive.
            return Characters
                .GetRange(start, UnityEngine.Mathf.Clamp(to - start, 0, Characters.Count - start))
                .Select(rider => CreateRider(rider.name, rider.gender, mainRiderFtp, mainRiderWeight, random.Next(70, 90), route, routeMaxSpeed, mainRiderAvatarSetup, assetInstanceManager, userAvatarManager))
                .ToList();
        }

        public static List<GhostRider> CreateTutorialRiders(
            double mainRiderFtp, double mainRiderWeight, Trajectory route, IRouteMaxSpeed routeMaxSpeed,
            IAssetInstanceManager assetInstanceManager)
        {
            // Unlike CreateRider, each tutorial ghost takes its bike properties from its own
            // preset setup and has a fixed cadence and fixed colours. These three therefore come
            // out the same on every call, apart from the FTP, weight and route passed in.
            var laurenSetup = GetSetup(TutorialPresetId("Lauren"), Consts.Colors.SkinSand, Consts.Colors.Yellow, assetInstanceManager);
            var lauren = new GhostRider(new GhostRiderSettings
            {
                UserName = "Lauren",
                Gender = UserGender.Female,
                UserColor = Consts.Colors.Yellow,
                Ftp = mainRiderFtp,
                Weight = mainRiderWeight,
                DefaultCadence = 83,
                Route = route,
                RouteMaxSpeed = routeMaxSpeed,
                AvatarSetup = laurenSetup,
                BikePhysicalModelProperties = laurenSetup.GetBikePropertiesFromSetup(assetInstanceManager)
            });
            var frankSetup = GetSetup(TutorialPresetId("Frank"), Consts.Colors.SkinWarmBeige, Consts.Colors.Purple, assetInstanceManager);
            var frank = new GhostRider(new GhostRiderSettings
            {
                UserName = "Frank",
                Gender = UserGender.Male,
                UserColor = Consts.Colors.Purple,
                Ftp = mainRiderFtp,
                Weight = mainRiderWeight,
                DefaultCadence = 80,
                Route = route,
                RouteMaxSpeed = routeMaxSpeed,
                AvatarSetup = frankSetup,
                BikePhysicalModelProperties = frankSetup.GetBikePropertiesFromSetup(assetInstanceManager)
            });
            var davidSetup = GetSetup(TutorialPresetId("David"), Consts.Colors.SkinSand, Consts.Colors.Yellow, assetInstanceManager);
            var david = new GhostRider(new GhostRiderSettings
            {
                UserName = "David",
                Gender = UserGender.Male,
                UserColor = Consts.Colors.Yellow,
                Ftp = mainRiderFtp,
                Weight = mainRiderWeight,
                DefaultCadence = 78,
                Route = route,
                RouteMaxSpeed = routeMaxSpeed,
                AvatarSetup = davidSetup,
                BikePhysicalModelProperties = davidSetup.GetBikePropertiesFromSetup(assetInstanceManager)
            });
            return new List<GhostRider> { lauren, frank, david };
        }

        private static GhostRider CreateRider(
            string name, UserGender gender,
            double mainRiderFtp, double mainRiderWeight, int cadence,
            Trajectory route,
            IRouteMaxSpeed routeMaxSpeed,
            UserAvatarSetup mainRiderAvatarSetup,
            IAssetInstanceManager assetInstanceManager,
            IUserAvatarManager userAvatarManager)
        {
            var c = Consts.Colors.SkinColors;
            // Next's exclusive upper bound keeps each index inside its palette array.
            var skinColor = c[random.Next(0, c.Length)];
            var clothesColor = Consts.Colors.RiderColors[random.Next(0, Consts.Colors.RiderColors.Length)];
            // The preset depends only on gender, so ghosts of the same gender start from the same
            // base avatar and differ in name and colours.
            var modifiedPresetId = GhostRidersConstants.Presets[gender];

            var me = GetSetup(modifiedPresetId, skinColor, clothesColor, assetInstanceManager);
            // Bike physics come from the main rider's setup, not the ghost's, so ghosts ride with
            // the main rider's bike properties.
            var bikePhysicalModelProperties = mainRiderAvatarSetup.GetBikePropertiesFromSetup(assetInstanceManager);

            // The frame and wheel swaps are not awaited here, so they may finish after the rider
            // has been built and returned. If the main rider has no part of that category,
            // FirstOrDefault gives null and the swap returns at once.
            CheckAndReplaceAvatarPart(me, mainRiderAvatarSetup.Parts.FirstOrDefault(p => p.Category == "frame"), userAvatarManager).AsyncCall();
            CheckAndReplaceAvatarPart(me, mainRiderAvatarSetup.Parts.FirstOrDefault(p => p.Category == "wheels"), userAvatarManager).AsyncCall();

            var rider = new GhostRider(new GhostRiderSettings
            {
                UserName = name,
                Gender = gender,
                UserColor = clothesColor,
                Ftp = mainRiderFtp,
                Weight = mainRiderWeight,
                DefaultCadence = cadence,
                Route = route,
                RouteMaxSpeed = routeMaxSpeed,
                AvatarSetup = me,
                BikePhysicalModelProperties = bikePhysicalModelProperties
            });
            return rider;
        }

        private static async Task CheckAndReplaceAvatarPart(
            UserAvatarSetup setup,
            AvatarPart part,
            IUserAvatarManager userAvatarManager)
        {
            // Any null argument ends the swap without error and leaves the preset's own part in
            // place.
            if (setup == null || part == null || userAvatarManager == null) return;
            // The gender is read from the ghost's setup, so the main rider's part is swapped for
            // the variant matching the ghost's gender. A null variant leaves the setup unchanged.
            var gender = await userAvatarManager.GetGenderFromAvatarSetup(setup);
            var genderFramePart = await userAvatarManager.GetAvatarPartForGender(part.Id, gender);
            if (genderFramePart == null) return;
            // The variant for the ghost's gender takes on the colour of the main rider's part. Any
            // part of the same category is removed before the variant is added, so the category is
            // never listed twice.
            genderFramePart.Color = part.Color;
            setup.Parts.RemoveAll(p => p.Category == part.Category);
            setup.Parts.Add(genderFramePart);
        }

        private static UserAvatarSetup GetSetup(string presetId, Color skinColor, Color clothesColor, IAssetInstanceManager manager)
        {
            // Colours are applied after the preset is built, with skin passed first and clothes
            // second, both as Unity colour strings.
            var presetData = manager.GetPresetData(presetId);
            var setup = new UserAvatarSetupBuilder().WithPreset(presetData).Build();
            setup.OverrideColors(skinColor.ToUnityColorString(), clothesColor.ToUnityColorString());
            return setup;
        }
    }
}
