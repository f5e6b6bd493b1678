/*
 * Maps each climb category to a vector icon path under Unity's Resources folder and loads it on
 * request.
 */
using System;
using Sydenor.Backend.Route.RouteClimbs.Model;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Training.Climbs
{
    public static class RouteClimbsResources
    {
        /// <summary>
        /// Categories 1–5 and HC each have their own icon path. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string GetIconPath(RouteClimb.ClimbType type)
        {
            return type switch
            {
                RouteClimb.ClimbType.Cat1 => "Images/Vector/icon-summit-climb-1",
                RouteClimb.ClimbType.Cat2 => "Images/Vector/icon-summit-climb-2",
                RouteClimb.ClimbType.Cat3 => "Images/Vector/icon-summit-climb-3",
                RouteClimb.ClimbType.Cat4 => "Images/Vector/icon-summit-climb-4",
                RouteClimb.ClimbType.Cat5 => "Images/Vector/icon-summit-climb-5",
                RouteClimb.ClimbType.Hc => "Images/Vector/icon-summit-climb-hc",
                _ => throw new ArgumentOutOfRangeException(nameof(type), $"Unknown climb type {type}.")
            };
        }

        /// <summary>
        /// Loads on every call; Resources.Load returns null if no asset exists at the path.
        /// </summary>
        public static VectorImage GetIcon(RouteClimb.ClimbType type) { return Resources.Load<VectorImage>(GetIconPath(type)); }
    }
}
