/*
 * Provides a power correction formula for Bkool trainers, plus checks that classify devices from a
 * device name or model number string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using PeldaRia.Maths;
using static System.StringComparison;
using static System.Text.RegularExpressions.RegexOptions;

namespace Sydenor.Backend.Device.Ble.Bkool
{
    public static class BkoolUtils
    {
        /// <summary>
        /// Case-insensitive whole-name match: "BkoolFitnessBike" and "BkoolFBike" match, but
        /// "BkoolBike" does not because an F is required.
        /// </summary>
        private static readonly Regex BkoolBikeRegex = new Regex(@"^BkoolF[itnes]*Bike$", IgnoreCase);
        
        /// <summary>
        /// Adds a polynomial correction in speed, slope and weight to the measured power, fades it
        /// in with speed, and caps it at half the power.
        /// </summary>
        public static int AdjustPowerOutput(int power, double speed, double userWeight, double slope)
        {
            // Clamp slope to reasonable range to avoid extreme values
            slope = Math.Clamp(slope, -9.0, 9.0);
            // Compute adjustment using polynomial model
            double adjustment = 
                +59.46 
                - (0.187 * speed) 
                + (1.912 * slope) 
                - (2.509 * slope * slope) 
                - (0.036 * userWeight) 
                + (0.536 * speed * slope) 
                + (0.134 * speed * slope * slope) 
                - (0.118 * speed * userWeight) 
                - (0.062 * slope * userWeight) 
                + (0.019 * slope * slope * userWeight);
        
            // Scale adjustment by speed.
            double t = (speed - 25.0 / 3.6) / (15 / 3.6);
            // t is 0 at or below speed 25/3.6 (about 6.94) and 1 at or above 40/3.6 (about 11.11).
            // At speed 9.03 it is about 0.5, which halves the correction.
            t = Math.Clamp(t, 0.0, 1.0);
            adjustment *= t;
        
            // Optional safety cap to prevent absurd adjustments
            adjustment = Math.Clamp(adjustment, -power * 0.5, power * 0.5);
        
            // Compute adjusted power
            int adjustedPower = (int)Math.Round(power + adjustment);
            // With power 200 the correction was limited to ±100, so the rounded value lies in 100
            // to 300 before this 0 to 4000 bound is applied.
            adjustedPower = adjustedPower.Clamp(0, 4000);
        
            return adjustedPower;
        }

        public static bool IsBkoolBikeV2([AllowNull] this string deviceName)
        {
            return deviceName?.Equals("BkoolBike2", OrdinalIgnoreCase) ?? false;
        }

        public static bool IsZycleBike([AllowNull] this string deviceName)
        {
            return deviceName?.Contains("ZycleZBike", OrdinalIgnoreCase) == true ||
                   deviceName?.Contains("ZycleBike2", OrdinalIgnoreCase) == true;
        }

        public static bool IsBkoolBikeV1([AllowNull] this string deviceName)
        {
            return deviceName != null &&
                   (BkoolBikeRegex.IsMatch(deviceName) || deviceName.Equals("BkoolBike", OrdinalIgnoreCase));
        }

        /// <summary>
        /// Unlike its neighbours this is not an extension method; null gives false through both
        /// checks.
        /// </summary>
        public static bool IsBkoolBike([AllowNull] string deviceName)
        {
            return IsBkoolBikeV1(deviceName) || IsBkoolBikeV2(deviceName);
        }

        public static bool IsBkoolDevice([AllowNull] this string deviceName)
        {
            return deviceName?.Contains("Bkool", OrdinalIgnoreCase) ?? false;
        }

        public static bool ShouldApplyBkoolPowerAdjustment([AllowNull] string modelNumber)
        {
            return modelNumber?.Contains("BkoolSmartPro", OrdinalIgnoreCase) ?? false;
        }
    }
}
