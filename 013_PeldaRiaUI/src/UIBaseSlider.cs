/*
 * Wraps a Unity Slider in a UIRect and exposes its value, range, direction and event as
 * properties. Initialize builds the slide area, then the handle inside it through the overridable
 * CreateHandle, then the Slider. The Slider comes last because it is wired to the handle's image
 * and rect. Changing the direction or handle size marks the layout dirty, and LayoutChildren
 * resizes the slide area along the slider's axis so the Slider can place the handle within it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    /// <summary>
    /// A Slider with a handle that moves over a slide area. The slide area spans the slider less
    /// half a handle at each end, so the handle's centre reaches both ends.
    /// </summary>
    public class UIBaseSlider : UIRect
    {
        public const float DefaultHandleSize = 20f;

        public Slider SliderComponent { get; private set; }

        public UIRect HandleSlideArea { get; private set; }

        public UIView Handle { get; private set; }

        public float Value
        {
            get => SliderComponent.value;
            set => SliderComponent.value = value;
        }

        public float MinValue
        {
            get => SliderComponent.minValue;
            set => SliderComponent.minValue = value;
        }

        public float MaxValue
        {
            get => SliderComponent.maxValue;
            set => SliderComponent.maxValue = value;
        }

        public float NormalizedValue
        {
            get => SliderComponent.normalizedValue;
            set => SliderComponent.normalizedValue = value;
        }

        public Slider.Direction Direction
        {
            get => SliderComponent.direction;
            set
            {
                SliderComponent.direction = value;
                NeedsLayoutChildren = true;
            }
        }

        /// <summary>
        /// Only the two horizontal directions count; BottomToTop and TopToBottom take the vertical
        /// layout branch.
        /// </summary>
        public bool Horizontal => Direction == Slider.Direction.LeftToRight || Direction == Slider.Direction.RightToLeft;

        public Slider.SliderEvent OnValueChanged
        {
            get => SliderComponent.onValueChanged;
            set => SliderComponent.onValueChanged = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            HandleSlideArea = Create<UIRect>(transform, "Handle Slide Area");

            Handle = CreateHandle();

            SliderComponent = AddComponent<Slider>();
            SliderComponent.targetGraphic = Handle.ImageComponent;
            SliderComponent.handleRect = Handle.RectTransform;
            SliderComponent.direction = Slider.Direction.LeftToRight;
        }

        /// <summary>
        /// The handle is a square of this side.
        /// </summary>
        public float HandleSize
        {
            get => Handle.Width;
            set
            {
                // The handle is square, so this one value also sets the height that the vertical
                // layout uses.
                Handle.Size = new Vector2(value, value);
                NeedsLayoutChildren = true;
            }
        }

        protected virtual UIView CreateHandle()
        {
            var handle = Create<UIView>(HandleSlideArea.transform, "Handle");
            handle.BackgroundColor = Color.white;
            handle.Size = new Vector2(DefaultHandleSize, DefaultHandleSize);
            // Centred on the point of the slide area that the Slider anchors it to.
            handle.RectTransform.pivot = new Vector2(0.5f, 0.5f);

            return handle;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (Horizontal)
            {
                // Example: width 200 and handle 20 give an area 180 wide starting at 10, so the
                // handle's centre runs from 10 to 190. Max keeps the area from a negative width
                // when the slider is narrower than the handle.
                HandleSlideArea.Size = new Vector2(Mathf.Max(0f, Width - Handle.Width), Height);
                HandleSlideArea.Position = new Vector2(Handle.Width / 2f, 0f);
            }
            else
            {
                HandleSlideArea.Size = new Vector2(Width, Mathf.Max(0f, Height - Handle.Height));
                HandleSlideArea.Position = new Vector2(0f, Handle.Height / 2f);
            }

            // Zeroed so the handle sits exactly on the point where the Slider's anchors put it
            // within the slide area.
            Handle.RectTransform.anchoredPosition = Vector2.zero;
        }
    }
}
