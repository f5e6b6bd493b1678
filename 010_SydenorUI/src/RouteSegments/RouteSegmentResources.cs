/*
 * Maps route segment types and trophies to asset paths and loads textures and Lottie animations
 * through Unity Resources. Top-10 trophies are chosen by finishing position: positions 1–3 get
 * their own glow and animation, and 4–10 share one. PR trophies use fixed assets. Positions
 * outside 1–10 throw, as does an unknown trophy type, while a null trophy yields null.
 */
using Sydenor.LottieLib;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.RouteSegments;
using Sydenor.Backend.Route.RouteSegments.Model;
using System;
using UnityEngine;

namespace Sydenor.UI.RouteSegments
{
    public static class RouteSegmentResources
    {
        public static string GetIconPath(RouteSegmentType type)
        {
            // Any other segment type yields null rather than a path, so callers must handle a
            // missing icon.
            return type switch {
                RouteSegmentType.Climb => "Images/Vector/icon-segment-climb",
                RouteSegmentType.Sprint => "Images/Vector/icon-segment-sprint",
                RouteSegmentType.Rolling => "Images/Vector/icon-segment-rolling",
                _ => null
            };
        }

        public static Texture2D GetTrophyImage(RouteSegmentTrophy trophy)
        {
            // Null is matched before the property patterns. A Top10 trophy passes its Value as the
            // position, so a Value outside 1–10 throws from the position overload.
            return trophy switch {
                null => null,
                {Type: RouteSegmentTrophyType.Pr} => GetPrTrophyImage(),
                {Type: RouteSegmentTrophyType.Top10} => GetTrophyImage(trophy.Value),
                _ => throw new ArgumentOutOfRangeException(nameof(trophy), $"Unknown trophy type {trophy.Type}.")
            };
        }

        public static Texture2D GetTrophyGlowImage(RouteSegmentTrophy trophy)
        {
            return trophy switch {
                null => null,
                {Type: RouteSegmentTrophyType.Pr} => GetPrTrophyGlowImage(),
                {Type: RouteSegmentTrophyType.Top10} => GetTrophyGlowImage(trophy.Value),
                _ => throw new ArgumentOutOfRangeException(nameof(trophy), $"Unknown trophy type {trophy.Type}.")
            };
        }

        public static Texture2D GetTrophyImage(int position)
        {
            if (position is < 1 or > 10)
            {
                throw new ArgumentOutOfRangeException(nameof(position), "Position must be between 1 and 10.");
            }

            // Example: position 7 loads "Images/Design3/RRS/trophy-7". Resources.Load gives null
            // when no asset exists at that path.
            return Resources.Load<Texture2D>($"Images/Design3/RRS/trophy-{position}");
        }

        public static Texture2D GetVoidTrophyImage()
        {
            // Not reached from the trophy-based lookups above; only direct callers get this image.
            return Resources.Load<Texture2D>("Images/Design3/RRS/trophy-void");
        }

        public static Texture2D GetPrTrophyImage()
        {
            return Resources.Load<Texture2D>("Images/Design3/RRS/trophy-pr");
        }

        public static Texture2D GetTrophyGlowImage(int position)
        {
            if (position is < 1 or > 10)
            {
                throw new ArgumentOutOfRangeException(nameof(position), "Position must be between 1 and 10.");
            }

            // Positions 4–10 share the generic glow, which is the same asset the PR glow loads.
            var name = position switch {
                1 => "trophy-1-glow",
                2 => "trophy-2-glow",
                3 => "trophy-3-glow",
                _ => "trophy-glow"
            };
            return Resources.Load<Texture2D>("Images/Design3/RRS/" + name);
        }

        public static Texture2D GetPrTrophyGlowImage()
        {
            return Resources.Load<Texture2D>("Images/Design3/RRS/trophy-glow");
        }

        public static LottieAnimationAsset GetTrophyAnimation(int position)
        {
            if (position is < 1 or > 10)
            {
                throw new ArgumentOutOfRangeException(nameof(position), "Position must be between 1 and 10.");
            }

            // Position 1 maps to gold, 2 to silver, 3 to bronze, and 4–10 to blue.
            var name = position switch {
                1 => "trophies-gold",
                2 => "trophies-silver",
                3 => "trophies-bronze",
                _ => "trophies-blue"
            };
            return Resources.Load<LottieAnimationAsset>("Images/Animations/" + name);
        }

        public static LottieAnimationAsset GetPrTrophyAnimation()
        {
            return Resources.Load<LottieAnimationAsset>("Images/Animations/confetti");
        }
    }
}
