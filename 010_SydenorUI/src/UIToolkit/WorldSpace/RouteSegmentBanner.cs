/*
 * Shows a floating image banner for a segment rider, choosing one of four bundled textures by
 * effort type. Create returns null for riders that are not SegmentRiders and for effort types with
 * no texture. Otherwise it loads the texture and enables the document, and Bind then puts the
 * texture on the Banner image.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.WorldSpace
{
    public class RouteSegmentBanner : UitkWorldSpaceScript
    {
        private const string KomTexture = "Images/Design3/Training/rrs-kom-ar-indicator";
        private const string QomTexture = "Images/Design3/Training/rrs-qom-ar-indicator";
        private const string BeatMeTexture = "Images/Design3/Training/rrs-beatme-ar-indicator";
        private const string PrTexture = "Images/Design3/Training/rrs-pr-ar-indicator";

        private SegmentRider rider;
        private Texture2D texture;

        public void SetVisible(bool value)
        {
            // Stays hidden when no rider is set or the rider is at the segment finish, whatever
            // value is passed.
            bool visible = value && rider is { IsAtSegmentFinish: false };

            SetDisplay(visible);
        }

        public static RouteSegmentBanner Create(Transform parent, IRouteRider rider, int layer)
        {
            if (rider is not SegmentRider segmentRider)
                return null;

            var textureUrl = segmentRider.EffortType switch
            {
                RouteSegmentEffortType.Kom => KomTexture,
                RouteSegmentEffortType.Qom => QomTexture,
                RouteSegmentEffortType.BeatMe => BeatMeTexture,
                RouteSegmentEffortType.Pr => PrTexture,
                _ => null
            };

            if (textureUrl == null)
                return null;

            // The rider's Id in the name tells banners for different riders apart.
            var banner = Create<RouteSegmentBanner>(parent, $"RouteSegmentBanner {rider.Id}", layer);

            banner.rider = segmentRider;

            // Resources.Load returns null when no asset exists at the path, which leaves the image
            // empty.
            banner.texture = Resources.Load<Texture2D>(textureUrl);
            banner.DocumentEnabled = true;

            return banner;
        }

        protected override void ConfigureDocument(UIDocument document)
        {
            // Draws beneath documents with a higher sorting order, such as those left at the
            // default of 0.
            document.sortingOrder = -1;
        }

        protected override void Bind()
        {
            Root.AssertQ<Image>("Banner").image = texture;
        }
    }
}
