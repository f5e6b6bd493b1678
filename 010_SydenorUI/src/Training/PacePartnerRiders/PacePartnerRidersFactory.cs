/*
 * Builds pace partner riders, and their display data, from a fixed table of avatars. The partner
 * id picks an avatar entry, which supplies the name, gender and colours. The body comes from a
 * debug or release preset, with a fallback. The bike frame and wheels, route, speed and bike
 * physics are copied from the main rider. The formation index sets each partner's lane and
 * distance offset.
 */
using System;
using System.Linq;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route.PacePartner;
using Sydenor.Backend.Route.PacePartner.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.User;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.UI.Training.PacePartnerRiders
{
    public static class PacePartnerRidersFactory
    {
        private const string AvatarUrlPath = "Images/Design3/PacePartners";
        
        public static ValueTuple<string, string> GetProfileData(int index) 
        {
            // The index wraps around the avatar table, so index MaxCount + 1 yields the same entry
            // as index 1.
            var (avatarUrl, name, _, _, _) = PacePartnerHelper.AvailableAvatars[index % PacePartnerHelper.MaxCount];
            return ($"{AvatarUrlPath}/{avatarUrl}", name);
        }

        public static PacePartnerRider CreateRider(
            PacePartnerRiderDefinition pacePartnerData,
            RouteRider mainRider,
            IAssetInstanceManager assetInstanceManager,
            int formationIndex) 
        {
            // The same wrap-around as in GetProfileData, keyed by the partner id, so a given
            // partner always gets the same avatar.
            var avatarIndex = pacePartnerData.Id % PacePartnerHelper.MaxCount;
            var (avatarUrl, name, gender, skinColor, clothesColor) = PacePartnerHelper.AvailableAvatars[avatarIndex];

            // Even formation indices take lane 0 and odd ones lane 1, and each pair shares an
            // offset. Example: index 3 gives lane 1 and offset 3/2*2 = 2, or (1+1)*2 = 4 for an
            // adaptive partner, which places adaptive partners one step of 2 further along.
            var settings = new PacePartnerRiderSettings
            {
                UserName = name,
                Gender = gender,
                AvatarSetup = GetSetup(assetInstanceManager, mainRider, gender, skinColor, clothesColor),
                AvatarUrl = $"{AvatarUrlPath}/{avatarUrl}",
                Weight = pacePartnerData.Weight,
                Route = mainRider.Route,
                RouteMaxSpeed = mainRider.RouteMaxSpeed,
                PacePartner = pacePartnerData,
                InitialSpeed = mainRider.Speed,
                IsRideTogether = pacePartnerData.Adaptive,
                MainRider = mainRider,
                FormationDistanceOffset = pacePartnerData.Adaptive ? (formationIndex/2 + 1) * 2 : formationIndex/2 * 2,
                FormationLaneIndex = formationIndex % 2,
                BikePhysicalModelProperties = mainRider.AvatarSetup.GetBikePropertiesFromSetup(assetInstanceManager)
            };
            return new PacePartnerRider(settings);
        }

        public static UserAvatarSetup GetSetup(IAssetInstanceManager assetManager, RouteRider mainRider, UserGender gender, Color skinColor, Color clothesColor) 
        {
            var presetData = GetPresetData(assetManager, gender);
            // Only the frame and wheels parts come from the main rider, so the partner rides the
            // same bike while everything else comes from the preset.
            var parts = mainRider.AvatarSetup.Parts.Where(p => p.Category is "frame" or "wheels").ToList();
            var setup = new UserAvatarSetupBuilder().WithPreset(presetData).WithChangedParts(parts).Build();
            // The avatar table's colours replace the preset's skin and clothes colours.
            setup.OverrideColors(skinColor.ToUnityColorString(), clothesColor.ToUnityColorString());
            return setup;
        }

        internal static AvatarPresetData GetPresetData(IAssetInstanceManager manager, UserGender gender) 
        {
            string presetId;
            
            // dev preset
            if (BuildConfig.GetInstance().IsDebug) 
            {
                presetId = gender == UserGender.Male ? "1320" : "1321";
            } 
            // prod preset
            else 
            {
                presetId = gender == UserGender.Male ? "352060" : "352061";
            }
            
            // The preset id depends on whether the build is a debug build. If the manager returns
            // no data, a default preset for the same gender is loaded instead.
            var presetData = manager.GetPresetData(presetId);
            if (presetData == null) 
            {
                SydenorLogger.GetLogger().Once(presetId)?.Warn("Pace partner preset {PresetId} is not available, using default", presetId);
                presetData = manager.GetPresetData(gender == UserGender.Male ? "488" : "489");
            }
            
            // Whichever preset was loaded is then checked against the requested gender, and a
            // mismatch switches to the default preset for that gender.
            var presetGender = (presetData?.Gender).ConvertGender();
            if (presetGender != gender) {         
                SydenorLogger.GetLogger().Once(presetId)?.Warn("Pace partner preset {PresetId} for {Gender} is for wrong gender {PresetGender}, using default", 
                    presetId, gender, presetGender);
                presetData = manager.GetPresetData(gender == UserGender.Male ? "488" : "489");
            }
            
            return presetData;
        }
    }
}
