/*
 * Scores frame and wheelset parts on a 1 to 100 scale from their weight or CdA factor, where
 * lighter or lower scores higher. Both public entry points pick a scorer by category string and
 * return 0 for any category other than "frame" or "wheels". Each scorer returns 100 or 1 outside
 * its band and otherwise maps linearly through GetRankFromRange. Wheelset scores and frame aero
 * scores use several bands, so the rank falls faster in some regions than in others.
 */
using System;
using Sydenor.Backend.Avatar.Model;
using PeldaRia.Maths.Spline;

namespace Sydenor.Backend.Training.Physics
{
    public partial class BikePhysicalModelProperties
    {
        public static int GetWeightRank(PhysicalPropertiesData data, string category)
        {
            return category switch
            {
                "frame" => GetFrameWeightRank(data.Weight),
                "wheels" => GetWheelsetWeightRank(data.Weight),
                _ => 0
            };
        }

        /// <summary>
        /// Copies the raw CdA points into a spline so both rank functions can sample it. A missing or
        /// empty spline counts as the single factor 1.0, as in the constructor.
        /// </summary>
        public static int GetAeroRank(PhysicalPropertiesData data, string category)
        {
            LinearSpline cda = new LinearSpline();
            if (data.CdaSpline == null || data.CdaSpline.Count == 0)
                cda.AddPoint(0, 1.0);
            else
                data.CdaSpline.ForEach(p => cda.AddPoint(p.Slope, p.Value));
      
            return category switch
            {
                "frame" => GetFrameAeroRank(cda),
                "wheels" => GetWheelsetAeroRank(cda),
                _ => 0
            };
        }
        
        static int GetFrameWeightRank(double weight)
        {
            if (weight <= 6.6)
            {
                return 100;
            }
            else if (weight >= 8.1)
            {
                return 1;
            }

            // Example: 7.1 kg gives 1 + 99 × (1 − 0.5/1.5) = 67.
            return GetRankFromRange(weight, 6.6, 8.1, 1, 100);
        }      
        
        static int GetWheelsetWeightRank(double weight)
        {
            if (weight <= 1.25)
            {
                return 100;
            }
            else if (weight >= 1.8)
            {
                return 1;
            }
            // The three bands meet at ranks 66 and 33, so the rank stays continuous at 1.4 and 1.5
            // kg and falls fastest between those two weights.
            if(weight < 1.4)
                return GetRankFromRange(weight, 1.25, 1.4, 66, 100);
            if(weight < 1.5)
                return GetRankFromRange(weight, 1.4, 1.5, 33, 66);
            
            return GetRankFromRange(weight, 1.5, 1.8, 1, 33);
        }   
        
        static int GetFrameAeroRank(LinearSpline cdaSpline)
        {
            // Only the first point's factor is scored, because YAt is read by point index, as
            // ComputeBestDraftingDistance also does. Later slope points do not affect the rank.
            double cda = cdaSpline.YAt(0);
            
            if (cda <= 1.0)
            {
                return 100;
            }
            else if (cda >= 1.25)
            {
                return 1;
            }
            
            if(cda < 1.1)
                return GetRankFromRange(cda, 1.0, 1.1, 90, 100);
            
            if(cda < 1.2)
                return GetRankFromRange(cda, 1.1, 1.2, 33, 90);
            
            return GetRankFromRange(cda, 1.2, 1.25, 1, 33);
        }     
        
        static int GetWheelsetAeroRank(LinearSpline cdaSpline)
        {
            // This scorer also reads only the first point, so the missing-spline default of 1.0
            // falls in the 66–100 band and gives 74.
            double cda = cdaSpline.FirstY;
            
            if (cda <= 0.86)
            {
                return 100;
            }
            else if (cda >= 1.2)
            {
                return 1;
            }
            
            if(cda < 1.04)
                return GetRankFromRange(cda, 0.86, 1.04, 66, 100);
            
            if(cda < 1.1)
                return GetRankFromRange(cda, 1.04, 1.1, 33, 66);
            
            return GetRankFromRange(cda, 1.1, 1.2, 1, 33);
        }
        
        static int GetRankFromRange(double value, double minValue, double maxValue, int minRank, int maxRank)
        {
            // Maps minValue to maxRank and maxValue to minRank linearly. Math.Round uses banker's
            // rounding by default, so an exact .5 rounds to the even neighbour.
            return (int)Math.Round(minRank + (maxRank - minRank) * (1 - (value - minValue) / (maxValue - minValue)));
        }
    }
}
