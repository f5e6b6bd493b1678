using System;
using System.Collections.Generic;
using System.Numerics;
using Sydenor.Backend.User;
using PeldaRia.Utils;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Sydenor.Backend.Route.PacePartner
{
    public static class PacePartnerHelper
    {
        /// <summary>
        /// Pace partner effort in W/kg is limited to 0.5 to 5.5 in steps of 0.1.
        /// </summary>
        public const float WkgStep = 0.1f;
        public const float WkgMin = 0.5f;
        public const float WkgMax = 5.5f;
        
        /// <summary>
        /// Default partner effort is 110% of the user's FTP per kg.
        /// </summary>
        private const float BasePacePartnerEffortFtpMultiplier = 1.1f;

        // below a slope of -1% we start speeding up pace partners
        public const double MinimumSlopeForOutOfRangeAdjustment = -0.01;
        
        // a quick adjust is speeding up or taking it easier to catch up with the rider, though distance to
        // speed-up a faster pace partner is typically much smaller (to prevent the distance between riders to change too fast
        // from a user's perspective)
        public const float AdjustDownTimeDistance = 0.9f;
        /// <summary>
        /// Scale used for a quick adjust when the partner has to catch up or ease off the rider.
        /// </summary>
        public const float AdjustBackTimeDistance = 0.9f;
        
        // time span a pace partner is out of range of the riders before we get worried and start adjusting speed
        public const float TimeOutOfRangeNeededToAdjust = 1f;

        // we cannot really increase or decrease speed of a pace partner instantaneously as this could give
        // the rider a feeling the virtual bike jumped forward or backwards; so we adjust over a certain time
        // during this duration, we ignore possible changes in distance (for some time after it was already adjusted)
        public const float IgnoreAdjustmentForTimeAfterSwitch = 1.2f;
        
        /// <summary>
        /// Each entry holds the id, display name, gender and two colors. Index order matters
        /// because partners are chosen by index, and MaxCount is the length of this list.
        /// </summary>
        public static readonly List<(string avatarUrl, string userName, UserGender gender, Color color, Color bgColor)> AvailableAvatars =
            new List<(string, string, UserGender, Color, Color)>
            {
                ("pp-1", "Emma", UserGender.Female, new Color32(147, 130, 123, 255), new Color32(200, 044, 245, 255)),
                ("pp-2", "Will", UserGender.Male, new Color32(147, 130, 123, 255), new Color32(079, 170, 255, 255)),
                ("pp-3", "Anna", UserGender.Female, new Color32(147, 130, 123, 255), new Color32(209, 022, 056, 255)),
                ("pp-4", "Peter", UserGender.Male, new Color32(147, 130, 123, 255), new Color32(052, 212, 156, 255)),
                ("pp-5", "Sara", UserGender.Female, new Color32(147, 130, 123, 255), new Color32(252, 205, 000, 255)),
                ("pp-6", "Tom", UserGender.Male, new Color32(147, 130, 123, 255), new Color32(200, 044, 245, 255)),
                ("pp-7", "Kate", UserGender.Female, new Color32(147, 130, 123, 255), new Color32(079, 170, 255, 255)),
                ("pp-8", "Alex", UserGender.Male, new Color32(147, 130, 123, 255), new Color32(209, 022, 056, 255)),
                ("pp-9", "Lucy", UserGender.Female, new Color32(147, 130, 123, 255), new Color32(052, 212, 156, 255)),
                ("pp-10", "Ben", UserGender.Male, new Color32(147, 130, 123, 255), new Color32(252, 205, 000, 255))
            };

        // pace partner rider constants
        public const float StartupPowerRampDuration = 5f; // for 5 seconds, power goes from 0 to target
        /// <summary>
        /// The trailing comment names PowerNoiseDuration, which is not defined here.
        /// </summary>
        public const float PowerNoiseFrequency = 0.01f; // power noise vary every PowerNoiseDuration seconds
        public const float PowerNoiseAmplitude = 0.05f; // power noise is at most x% of power target
        
        // behavior constants, ported from the unity PeldaRia version
        public const double HighSpeedThreshold = 17.22; // 62 km/h

        /// <summary>
        /// Speeds are in m/s; for example, 1.0 m/s is 3.6 km/h.
        /// </summary>
        public const double MainRiderCrawlingSpeed = 1.0; // 3.6 km/h
        public const double MainRiderStoppedSpeed = 0.3; // 1 km/h
        /// <summary>
        /// The resume speed of 0.6 lies between the stopped and crawling speeds, giving hysteresis
        /// so the rider state does not flicker.
        /// </summary>
        public const double MainRiderResumeSpeed = 0.6;
        public const double MainRiderStoppedPower = 5.0;

        private const double GearRatioMax = 5.49;
        private const double CadenceMax = 100.0;

        /// <summary>
        /// Hard ceiling of about 69 km/h, above the 62 km/h high-speed threshold.
        /// </summary>
        public const double MaxPacePartnerAllowedSpeed = 19.1784; // ~69 km/h

        /// <summary>
        /// The Handle method caps stored adaptive partners at the literal 3, which should stay
        /// equal to this value.
        /// </summary>
        public const int MaxAdaptiveCount = 3;

        public static int MaxCount { get; } = AvailableAvatars.Count;

        /// <summary>
        /// Example: FTP 250 and weight 70 give 3.571 × 1.1 = 3.93, which rounds to 3.9. The result
        /// is not clamped to WkgMin or WkgMax. A weight of zero or less throws.
        /// </summary>
        public static float GetPacePartnerDefaultWkg(float userFtp, float userWeight)
        {
            if (userWeight <= 0f)
                throw new ArgumentOutOfRangeException(nameof(userWeight), "User weight must be greater than zero.");

            float baseValue = userFtp / userWeight;
            return MathF.Round(baseValue * BasePacePartnerEffortFtpMultiplier, 1);
        }
    }
}
