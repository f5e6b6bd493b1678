using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// Leader icon view, shown below the rider.
    /// </summary>
    public class RiderLeaderView : UIRect
    {
        private UIRawImage image;

        protected override void Initialize()
        {
            base.Initialize();
            // The size is fixed; Show reuses it for the image.
            Size = new Vector2(128, 451);
            Active = false;
        }

        /// <summary>
        /// If we enable this view, we must also enable the image.
        /// </summary>
        public void Show()
        {
            // Each call creates a new image child; Init calls it only once per label.
            Active = true;

            image = UIRect.Create<UIRawImage>(transform, "image");
            image.Texture = Resources.Load<Texture2D>("Images/Design3/Training/leader-ar-indicator");
            image.Size = Size;
            image.Position = Vector2.zero;
        }
    }
}
