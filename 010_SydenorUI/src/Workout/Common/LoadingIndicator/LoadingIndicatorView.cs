/*
 * Instantiates the bike loader prefab under this rect. On each layout it scales the prefab
 * uniformly to fit, keeping its 592.5 by 279 design ratio, and offsets it along the axis with
 * spare room.
 */
using UnityEngine;
using PeldaRia.UI;

namespace Sydenor.UI.Workout.Common.LoadingIndicator
{
    public class LoadingIndicatorView : UIRect
    {
        private const float DefaultWidth = 592.5f;
        private const float DefaultHeight = 279f;
        private Transform prefabInstance;

        protected override void Initialize()
        {
            base.Initialize();

            prefabInstance = (Instantiate(Resources.Load("AnimatedObjects/Loading Icon/BikeLoaderPrefab"), transform) as GameObject)
                .transform;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float widthScale = Width / DefaultWidth;
            float heightScale = Height / DefaultHeight;
            // The smaller scale wins. A 200x200 rect gives 0.338 for width and 0.717 for height,
            // so the prefab is scaled by 0.338 and moved down by (0.717 - 0.338) / 2 * 279, about
            // 52.9, half the leftover height.
            if (widthScale > heightScale)
            {
                prefabInstance.localScale = Vector3.one * heightScale;
                prefabInstance.transform.localPosition = Vector3.right * ((widthScale - heightScale) / 2 * DefaultWidth);
            }
            else
            {
                prefabInstance.localScale = Vector3.one * widthScale;
                prefabInstance.transform.localPosition = Vector3.down * ((heightScale - widthScale) / 2 * DefaultHeight);
            }
        }
    }
}
