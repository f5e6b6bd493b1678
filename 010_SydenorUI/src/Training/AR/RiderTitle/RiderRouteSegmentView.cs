/*
 * Shows a route-segment indicator image below a segment rider, picked by the rider's effort type;
 * the rider label calls Show during its Init, and its EnableRouteSegmentFlag setter consults
 * CanBeShown before activating the view.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Training.Riders;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// Shown only for SegmentRider - a crown/star/flag icon below the rider.
    /// </summary>
    public class RiderRouteSegmentView : UIRect
    {
        private UIRawImage image;

        private SegmentRider rider;

        /// <summary>
        /// False when no rider has been stored yet or the stored rider is at the segment finish.
        /// </summary>
        public bool CanBeShown => rider is { IsAtSegmentFinish: false };

        protected override void Initialize()
        {
            base.Initialize();
            Active = false;
        }

        public void Show(SegmentRider newRider)
        {
            // Null arrives for non-segment riders, because the label casts with "as"; the
            // previously stored rider is kept.
            if (newRider == null)
            {
                Active = false;
                return;
            }

            rider = newRider;
            (string icon, Vector2 size) = rider.EffortType switch
            {
                RouteSegmentEffortType.Kom => ("Images/Design3/Training/rrs-kom-ar-indicator", new Vector2(154, 960)),
                RouteSegmentEffortType.Qom => ("Images/Design3/Training/rrs-qom-ar-indicator", new Vector2(154, 960)),
                RouteSegmentEffortType.BeatMe => ("Images/Design3/Training/rrs-beatme-ar-indicator", new Vector2(286, 960)),
                RouteSegmentEffortType.Pr => ("Images/Design3/Training/rrs-pr-ar-indicator", new Vector2(95, 960)),
                _ => (null, Vector2.zero),
            };
            // Effort types without a mapping yield a null icon and leave the view hidden.
            if (string.IsNullOrEmpty(icon))
            {
                Active = false;
                return;
            }

            // The image child is created on the first call and reused on later calls.
            if (image == null)
            {
                image = UIRect.Create<UIRawImage>(transform, "image");
            }
            image.Texture = Resources.Load<Texture2D>(icon);
            // The size comes from the switch, e.g. BeatMe gives 286 by 960, and the image is sized
            // to match.
            Size = size;
            image.Size = Size;
            image.Position = Vector2.zero;

            Active = true;
        }
    }
}
