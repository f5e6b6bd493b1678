/*
 * Finds which of the user's power zones a workout value falls into, and provides that zone's
 * threshold, color and name. GetSegmentZone converts the value to watts and then to a whole
 * percentage of FTP. It picks the first user power zone whose range contains that percentage. If
 * nothing matches, it returns a gray zone with an empty name and a threshold of 0. The zones are
 * read through a static profile manager that only the manager constructor assigns, so an instance
 * must be built with the manager before either static lookup runs.
 */
using System;
using System.Linq;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using UnityEngine;

namespace Sydenor.Backend.Workout.Model
{
    public class FtpZoneInfo
    {
        public int Threshold { get; }

        public Color Color { get; }

        public string Name { get; }

        /// <summary>
        /// Static, so every instance and both static methods share the manager last passed to the
        /// manager constructor.
        /// </summary>
        private static IUserProfileManager userProfileManager;

        public FtpZoneInfo(IUserProfileManager manager)
        {
            userProfileManager = manager;
        }

        public FtpZoneInfo(IUserZoneItem userZone)
        {
            if (userZone == null)
            {
                throw new ArgumentNullException(nameof(userZone));
            }
                
            // The threshold is the zone's upper bound, truncated to an int.
            Threshold = (int) userZone.PercentMax;
            Color = ColorUtils.FromHex(userZone.Color);
            Name = userZone.Name;
        }

        private FtpZoneInfo()
        {
            Color = Color.gray;
            Name = string.Empty;
        }


        public static FtpZoneInfo GetSegmentZone(double value, float ftp, double weight, SegmentType workoutType)
        {
            float valueInWatts = WorkoutExtensions.ConvertWorkoutUnitsToWatts(workoutType, value,weight,ftp);
            // For example, a value that converts to 250 W with an FTP of 200 gives 250 / 200 * 100
            // = 125.
            int percentage = Mathf.RoundToInt(Convert.ToSingle(valueInWatts / ftp * 100));

            IUserZoneItem[] userZones = GetAllUserPowerZoneItems();
            if (userZones != null && userZones.Any())
            {
                // Both bounds are inclusive, so a percentage on a shared boundary, such as 75 for
                // zones 56–75 and 75–90, goes to whichever zone comes first in the array.
                var userZone = userZones.FirstOrDefault(zone => percentage >= zone.PercentMin && percentage <= zone.PercentMax);

                if (userZone is not null)
                {
                    return new FtpZoneInfo(userZone);
                }
            }
            return new FtpZoneInfo();
        }

        public static IUserZoneItem[] GetAllUserPowerZoneItems()
        {
            // The null-conditional chain yields null when the user has no zones or no power zone,
            // and GetSegmentZone treats that the same as an empty array.
            return userProfileManager.GetUserZones()?.GetZone(ZoneType.Power)?.Items;
        }
        
        public Color32[] CreateGradientArray(int height, int size, byte alphaLower, byte alphaUpper)
        {
            // Clamping keeps the loop inside the array. Pixels from height to size - 1 stay
            // default Color32, with every channel and alpha at zero.
            if (height > size)
            {
                height = size;
            }

            var texture = new Color32[size];

            var colorValue = (Color32) Color;
            // Alpha rises by i / height and never reaches alphaUpper. For example, height 4 with
            // alpha 0→200 gives 0, 50, 100, 150.
            for (int i = 0; i < height; i++)
            {
                texture[i] = new Color32(colorValue.r, colorValue.g, colorValue.b,
                    (byte)Mathf.Lerp(alphaLower, alphaUpper, (float) i / height));
            }

            return texture;
        }
    }
}
