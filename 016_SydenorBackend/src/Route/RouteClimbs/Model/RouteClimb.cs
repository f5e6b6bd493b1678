/*
 * Holds a read-only climb along a route, copied from contract data, with the category string
 * parsed into a nested ClimbType value.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Route.RouteClimbs.Model {
    public class RouteClimb {
        public string Id { get; }
        public string Name { get; }
        public double StartPointDistanceMeters { get; }
        public double EndPointDistanceMeters { get; }
        public double DistanceMeters { get; }
        public double ElevationMeters { get; }
        public double AverageGrade { get; }
        public ClimbType ClimbCategory { get; }

        public RouteClimb(RouteClimbContractData data) {
            Id = data.Id;
            Name = data.Name;
            StartPointDistanceMeters = data.StartPointDistanceMeters;
            EndPointDistanceMeters = data.EndPointDistanceMeters;
            DistanceMeters = data.DistanceMeters;
            ElevationMeters = data.ElevationMeters;
            AverageGrade = data.AverageGrade;
            ClimbCategory = ParseClimbCategory(data.ClimbCategory);
        }

        public static ClimbType ParseClimbCategory(string category) {
            // ToLower makes "HC" and "hc" both map to Hc. A null, empty or unknown value, such as
            // "6", falls back to Cat1, so Cat1 also stands for unrecognised input.
            var parsed = category?.ToLower() switch {
                "1" => ClimbType.Cat1,
                "2" => ClimbType.Cat2,
                "3" => ClimbType.Cat3,
                "4" => ClimbType.Cat4,
                "5" => ClimbType.Cat5,
                "hc" => ClimbType.Hc,
                _ => ClimbType.Cat1
            };
            return parsed;
        }

        /// <summary>
        /// Members are listed in declaration order, so Cat1 is 0 and Hc is 5.
        /// </summary>
        public enum ClimbType {
            Cat1,
            Cat2,
            Cat3,
            Cat4,
            Cat5,
            Hc
        }
    }

}
