/*
 * Draws a route's elevation profile into a generated texture and sets it as the element's
 * background image. Both SetData overloads return early on null or empty geometry. Otherwise each
 * builds a two-colour provider from yellow and a rest colour plus a progress fraction, allocates a
 * new RGBA32 texture, and hands it with the geometry and climb to TileRouteProfileGenerator before
 * assigning it to style.backgroundImage. One overload takes the climb and progress from the
 * caller; the other derives the climb from the geometry and turns completion into a progress
 * value.
 */
using System.Collections.Generic;
using Sydenor.Backend.Route.Model;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Route.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts
{
    [UxmlElement("TileRouteProfile")]
    public partial class RouteProfile : VisualElement
    {
        [UxmlAttribute]
        public float Thickness { get; set; } = 4;

        public void SetData(IReadOnlyList<RouteGeometryPointData> geometry, float ascendedMeters, float progress)
        {
            int thickness = 3;
            if (geometry == null || geometry.Count == 0) return;

            // Texture size
            int width = thickness == 3 ? 408 : 840;
            int height = thickness == 3 ? 48 : 56;

            TileRouteProfileGenerator.DefaultColorProvider defaultColorProvider =
                new TileRouteProfileGenerator.DefaultColorProvider(
                    Colors.Design3.NonContextual.JonquilYellow.Default,
                    Colors.Design3.NonContextual.ElectricIndigo.Default,
                    progress);


            Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, true);
            TileRouteProfileGenerator.CreateProfileTexture(
                texture,
                4,
                geometry,
                (int)ascendedMeters,
                defaultColorProvider);

            // UI TOOLKIT BACKGROUND IMAGE
            style.backgroundImage = texture;
        }

        public enum Completed
        {
            No,
            Yes
        }

        /// <summary>
        /// A club challenge route: a completed route is drawn wholly in the done colour, one picked
        /// by another member in the muted colour. The climb that scales the profile is summed from
        /// the geometry.
        /// </summary>
        public void SetData(IReadOnlyList<RouteGeometryPointData> geometry, Completed completed, bool lockedByOthers)
        {
            if (geometry == null || geometry.Count == 0) return;

            double ascendedMeters = 0;
            // Only climbs count. Altitudes 100, 120, 110, 130 add 20, 0 and 20, giving 40, because
            // each descent is clamped to zero. A single point gives 0.
            for (int i = 1; i < geometry.Count; i++)
            {
                ascendedMeters += System.Math.Max(0, geometry[i].Altitude - geometry[i - 1].Altitude);
            }

            var restColor = lockedByOthers
                ? Colors.Design3.Icon.Inactive
                : Colors.Design3.NonContextual.ElectricIndigo.Default;
            var colorProvider = new TileRouteProfileGenerator.DefaultColorProvider(
                Colors.Design3.NonContextual.JonquilYellow.Default,
                restColor,
                completed == Completed.Yes ? 1f : 0f);

            Texture2D texture = new Texture2D(408, 48, TextureFormat.RGBA32, true);
            // The climb is truncated to whole meters, so 123.9 is passed as 123.
            TileRouteProfileGenerator.CreateProfileTexture(texture, 4, geometry, (int)ascendedMeters, colorProvider);
            style.backgroundImage = texture;
        }
    }
}
