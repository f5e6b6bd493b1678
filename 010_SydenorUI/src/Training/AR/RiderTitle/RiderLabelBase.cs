using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// Base class for RiderLabelPlaceholderView and RiderLabelView.
    /// </summary>
    public abstract class RiderLabelBase : UIRect
    {
        /// <summary>
        /// Canvas component.
        /// </summary>
        public Canvas CanvasComponent { get; private set; }

        /// <summary>
        /// Box collider component.
        /// </summary>
        protected BoxCollider boxColliderComponent;

        protected override void Initialize()
        {
            base.Initialize();
            // A world-space canvas lets the label be placed in the 3D scene above the rider.
            CanvasComponent = AddComponent<Canvas>();
            CanvasComponent.renderMode = RenderMode.WorldSpace;

            boxColliderComponent = AddComponent<BoxCollider>();
            // The collider is slightly wider (210) and narrower in height (44) than the 200x48
            // view, and has zero depth.
            boxColliderComponent.size = new Vector3(210, 44, 0);

            Size = new Vector2(200, 48);
        }
        /// <summary>
        /// Suggests to show the name row.
        /// </summary>
        public virtual bool EnableName { get; set; }

        /// <summary>
        /// Suggests to show the kudos text.
        /// </summary>
        public virtual bool EnableKudos { get; set; }

        /// <summary>
        /// Suggests to show the leader indicator.
        /// </summary>
        public virtual bool EnableLeaderFlag { get; set; }

        /// <summary>
        /// Suggests to show the route segment indicator.
        /// </summary>
        public virtual bool EnableRouteSegmentFlag { get; set; }
    }
}
