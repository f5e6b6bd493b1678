/*
 * Route version of the ride-next tile. It shows the route name and thumbnail, draws a profile
 * texture from the route's simplified geometry points and ascended meters, and adds route tags. It
 * also adds distance, climb, estimated time and coin attributes from a RouteTileViewModel.
 */
using System.Linq;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Route.Content;
using Sydenor.UI.Route.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.UIToolkit.RideNext {
    public class RouteRideNextTile : RideNextTile {
        private readonly VisualElement profile;

        public RouteRideNextTile(VisualElement root, RouteTileViewModel data, string challengeBadgeUrl, RideNextButtonType buttonType) : base(root, challengeBadgeUrl, buttonType) {
            var image = tile.AssertQ<RemoteImage>("Image");
            profile = image.AssertQ("Profile");
            var overlay = image.AssertQ("Overlay");
            
            // A null route name leaves the title null instead of throwing.
            title.text = data.Name?.ToUpperInvariant();
            image.Url = data.Thumbnail;
            
            // A repeat ride shows the overlay and gives a profile progress of 1 to the colour
            // provider; every other button type gives 0.
            overlay.SetDisplay(buttonType == RideNextButtonType.Again);

            GenerateProfile(data, buttonType == RideNextButtonType.Again ? 1f : 0);
            AddTags(data);
            var formatter = new RouteTileFormatter(data);
            AddAttribute(formatter.Length, "Images/Vector/icon-distance");
            AddAttribute(formatter.UpClimb, "Images/Vector/icon-elevation");
            AddAttribute(formatter.EstimatedTime, "Images/Vector/icon-eta");
            AddAttribute(formatter.Coins, "Images/Vector/icon-coin");
        }

        private void GenerateProfile(RouteTileViewModel data, float progress) {
            const int textureWidth = 408;
            const int textureHeight = 48;

            var colorProvider = new TileRouteProfileGenerator.DefaultColorProvider(
                Colors.Design3.NonContextual.JonquilYellow.Default,
                Colors.Design3.NonContextual.ElectricIndigo.Default,
                progress);
            
            // The generator fills a 408 by 48 RGBA32 texture with a mip chain, which then becomes
            // the profile element's background.
            var texture = new Texture2D(textureWidth, textureHeight, TextureFormat.RGBA32, true);
            TileRouteProfileGenerator.CreateProfileTexture(texture, 4, data.SimplifiedGeometryPoints, data.AscendedMeters, colorProvider);

            profile.style.backgroundImage = texture;
        }

        private void AddTags(RouteTileViewModel data) {
            var riders = $"{data.OnlineRidersCount}";
            // The rider-count tag appears only when at least one rider is online.
            if (data.OnlineRidersCount > 0) {
                AddTag(riders, Colors.Design3.Semantic.Positive800, Colors.Design3.Text.OnColor, "Images/Vector/icon-user-bigger", Colors.Design3.Icon.OnColor);
            }
            // Video routes get the video-only tag unless their flags contain "ar".
            if (!data.Flags.Contains("ar") && data.IsVideoRoute) {
                AddTag(I18n.Get("VideoOnlyTag"));
            }

            if (data.IsEnhanced) {
                AddTag(I18n.Get("EnhancedTag"), Colors.Design3.NonContextual.JonquilYellow.Default, Colors.Design3.Text.OnColor, "Images/Vector/icon-play-rectangle", Colors.Design3.Icon.OnColor);
            }

            if (data.IsOfficialContent) {
                // Official content gets an icon-only tag: the text is null, and only the colours
                // and the icon are given.
                AddTag(null, backgroundColor: Colors.Design3.NonContextual.JonquilYellow.Default, iconPath: "Images/Vector/icon-sydenor", iconColor: Colors.Design3.Background.Canvas);
            }
        }

    }
}
