/*
 * Wraps a Unity Scrollbar whose handle is a child view, so the handle's image is both the tint
 * target and the dragged rect; Vertical, Horizontal and Thickness are all derived from Direction.
 */
using UnityEngine.UI;

namespace PeldaRia.UI
{
    public class UIScrollbar : UIView
    {
        public const float DefaultThickness = 20;

        public Scrollbar ScrollbarComponent { get; private set; }

        public UIView Handle { get; private set; }

        public Scrollbar.Direction Direction
        {
            get => ScrollbarComponent.direction;
            set => ScrollbarComponent.direction = value;
        }

        public bool Vertical
        {
            get => Direction == Scrollbar.Direction.BottomToTop || Direction == Scrollbar.Direction.TopToBottom;
        }

        public bool Horizontal
        {
            get => Direction == Scrollbar.Direction.LeftToRight || Direction == Scrollbar.Direction.RightToLeft;
        }

        /// <summary>
        /// Thickness is not stored: it reads Width when Direction is vertical and Height otherwise,
        /// so it follows later Direction changes.
        /// </summary>
        public float Thickness
        {
            get => Vertical ? Width : Height;
            set 
            {
                if (Vertical)
                    Width = value;
                else
                    Height = value;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            Handle = Create<UIView>(transform, "Handle");
            Handle.BackgroundColor = new UnityEngine.Color(0.8f, 0.8f, 0.8f);

            ScrollbarComponent = this.AddComponent<Scrollbar>();
            ScrollbarComponent.targetGraphic = Handle.ImageComponent;
            ScrollbarComponent.handleRect = Handle.RectTransform;
            // Direction is set first because the Thickness setter chooses Width or Height from it;
            // BottomToTop sends the default 20 to Width.
            ScrollbarComponent.direction = Scrollbar.Direction.BottomToTop;
            Thickness = DefaultThickness;
        }
    }
}
