using System;
using PeldaRia.UI.Animations;
using PeldaRia.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    /// <summary>
    /// A UI component to display scrollable content.
    /// </summary>
    public class UIScrollView : UIView
    {
        // ScrollSensitivity in [pixel/mouse_scroll] in the scale of the Canvas
        private const int ScrollSensitivity = 1;
        /// <summary>
        /// Clamped stops content at its edges with no elastic overshoot, so Elasticity has no
        /// effect until MovementType is changed.
        /// </summary>
        private const ScrollRect.MovementType DefaultMovementType = ScrollRect.MovementType.Clamped;

        /// <summary>
        /// Only assigned in Initialize; every scroll property below dereferences it and so must not
        /// be used before initialization.
        /// </summary>
        public CustomScrollRect ScrollRectComponent { get; private set; }

        /// <summary>
        /// Gets or sets the parent scroll rectangle component.
        /// </summary>
        /// <value>The parent scroll rectangle component.</value>
        public ScrollRect ParentScrollRectComponent
        {
            get => ScrollRectComponent.ParentScrollRect;
            set => ScrollRectComponent.ParentScrollRect = value;
        }

        /// <summary>
        /// Gets the viewport frame. The viewport is used to clip content.
        /// </summary>
        /// <value>The viewport.</value>
        public UIView Viewport { get; private set; }

        public UIRect Content { get; private set; }
        public UIScrollbar HorizontalScrollBar { get; private set; }
        public UIScrollbar VerticalScrollBar { get; private set; }

        public bool Horizontal
        {
            get => ScrollRectComponent.horizontal;
            set => ScrollRectComponent.horizontal = value;
        }

        public bool Vertical
        {
            get => ScrollRectComponent.vertical;
            set => ScrollRectComponent.vertical = value;
        }

        public ScrollRect.MovementType MovementType
        {
            get => ScrollRectComponent.movementType;
            set => ScrollRectComponent.movementType = value;
        }

        public float DecelerationRate
        {
            get => ScrollRectComponent.decelerationRate;
            set => ScrollRectComponent.decelerationRate = value;
        }

        public float Elasticity
        {
            get => ScrollRectComponent.elasticity;
            set => ScrollRectComponent.elasticity = value;
        }

        public ScrollRect.ScrollRectEvent OnValueChanged
        {
            get => ScrollRectComponent.onValueChanged;
            set => ScrollRectComponent.onValueChanged = value;
        }

        public ScrollRect.ScrollbarVisibility HorizontalScrollBarVisibility
        {
            get => ScrollRectComponent.horizontalScrollbarVisibility;
            set => ScrollRectComponent.horizontalScrollbarVisibility = value;
        }
        public ScrollRect.ScrollbarVisibility VerticalScrollBarVisibility
        {
            get => ScrollRectComponent.verticalScrollbarVisibility;
            set => ScrollRectComponent.verticalScrollbarVisibility = value;
        }

        /// <summary>
        /// Gets or sets the horizontal normalized position.
        /// The value 0 is at the left end and the value 1 is at the right end.
        /// </summary>
        /// <value>The horizontal normalized position.</value>
        public float HorizontalNormalizedPosition
        {
            get
            {
                float x = ScrollRectComponent.horizontalNormalizedPosition;
                // ScrollRect can report NaN here (for example before content has a size); callers
                // always get 0 instead, so offset math stays finite.
                return float.IsNaN(x) ? 0 : x;
            }
            set => ScrollRectComponent.horizontalNormalizedPosition = value;
        }

        /// <summary>
        /// Gets or sets the vertical normalized position.
        /// The value 0 is at the bottom end, and the value 1 is at the top end.
        /// </summary>
        /// <value>The vertical normalized position.</value>
        public float VerticalNormalizedPosition
        {
            get
            {
                float y = ScrollRectComponent.verticalNormalizedPosition;
                // Same NaN guard as the horizontal position: 0 is returned instead.
                return float.IsNaN(y) ? 0 : y;
            }
            set => ScrollRectComponent.verticalNormalizedPosition = value;
        }

        #region Content Offset Property

        /// <summary>
        /// Gets or sets the offset of the content.
        /// </summary>
        /// <value>The offset.</value>
        /// <remarks>
        /// <para>The ContentOffset property is the origin of the content coordinates. The origin is expressed as an offset from the viewport.</para>
        /// <para>When only ContentOffset.x is changed, the scroll bar is also changed.</para>
        /// </remarks>
        public Vector2 ContentOffset
        {
            // Y grows downward from the top, unlike VerticalNormalizedPosition, which is 1 at the
            // top.
            get => new Vector2(ContentOffsetX, ContentOffsetY);
            set
            {
                ContentOffsetX = value.x;
                ContentOffsetY = value.y;
            }
        }

        /// <summary>
        /// Sets the offset of the content. The scroll bar is also animated.
        /// </summary>
        /// <param name="contentOffset">The content offset value.</param>
        /// <param name="duration">Duration in seconds of animation.</param>
        /// <param name="completed">The block is invoked when the animation completes successfully.</param>
        public void SetContentOffsetAnimated(Vector2 contentOffset, float duration = 0.3f, Action completed = null)
        {
            // Animates both axes under one key, separate from the "ContentOffsetX" and
            // "ContentOffsetY" keys, so a per-axis animation and this one can run at the same
            // time.
            AddAnimation("ContentOffset", new Vector2Animation(ContentOffset, contentOffset, duration, completed));
        }

        /// <summary>
        /// Gets or sets the content offset x.
        /// </summary>
        /// <value>The content offset x.</value>
        /// <remarks>
        /// When changed, NormalizedHorizontal is changed and ScrollBar is scrolled.
        /// </remarks>
        public float ContentOffsetX
        {
            get
            {
                // Scrollable range is how much wider the content is than this view, never
                // negative. Example: content 500, view 200 gives d = 300, and normalized 0.5 gives
                // offset 150.
                float d = Mathf.Max(0, Content.Width - Width);
                return HorizontalNormalizedPosition * d;
            }
            set
            {
                float d = Mathf.Max(0, Content.Width - Width);
                // Offsets outside [0, d] are clamped. When content fits (d = 0) the position
                // resets to 0 and no division by zero occurs.
                HorizontalNormalizedPosition = d > 0 ? Mathf.Clamp01(value / d) : 0;
            }
        }

        /// <summary>
        /// Sets the content offset x. The scroll bar is also animated.
        /// </summary>
        /// <param name="contentOffsetX">The content offset x.</param>
        /// <param name="duration">Duration in seconds of animation.</param>
        /// <param name="completed">The block is invoked when the animation completes successfully.</param>
        public void SetContentOffsetXAnimated(float contentOffsetX, float duration = 0.3f, Action completed = null)
        {
            AddAnimation("ContentOffsetX", new FloatAnimation(ContentOffsetX, contentOffsetX, duration, completed));
        }

        /// <summary>
        /// Gets or sets the content offset y.
        /// </summary>
        /// <value>The content offset y.</value>
        /// <remarks>
        /// When changed, NormalizedVertical is changed and ScrollBar is scrolled.
        /// </remarks>
        public float ContentOffsetY
        {
            get
            {
                float h = Mathf.Max(0, Content.Height - Height);
                // Inverts the vertical axis. Example: content 800, view 300, normalized 1 (top)
                // gives offset 0, and normalized 0 gives offset 500.
                return (1 - VerticalNormalizedPosition) * h;
            }
            set
            {
                float h = Mathf.Max(0, Content.Height - Height);
                // Clamped like X. When content fits, normalized 1 pins the content to the top.
                VerticalNormalizedPosition = 1 - (h > 0 ? Mathf.Clamp01(value / h) : 0);
            }
        }

        /// <summary>
        /// Sets the content offset y. The scroll bar is also animated.
        /// </summary>
        /// <param name="contentOffsetY">The content offset y.</param>
        /// <param name="duration">Duration in seconds of animation.</param>
        /// <param name="completed">The block is invoked when the animation completes successfully.</param>
        public void SetContentOffsetYAnimated(float contentOffsetY, float duration = 0.3f, Action completed = null)
        {
            AddAnimation("ContentOffsetY", new FloatAnimation(ContentOffsetY, contentOffsetY, duration, completed));
        }

        #endregion

        /// <summary>
        /// Sets the scrollbar thickness.
        /// </summary>
        /// <param name="thickness">Thickness.</param>
        public void SetScrollbarThickness(float thickness)
        {
            if (HorizontalScrollBar != null)
                HorizontalScrollBar.Thickness = thickness;
            if (VerticalScrollBar != null)
                VerticalScrollBar.Thickness = thickness;
        }

        public virtual void ScrollTo(Rect rect, bool animated = false)
        {
            float x = ContentOffsetX;
            float visibleXMax = x + Width;
            float y = ContentOffsetY;
            float visibleYMax = y + Height;
            // Returns early when the rect already lies fully inside the visible area, so no scroll
            // or animation is started.
            if (rect.xMin >= x && rect.xMax <= visibleXMax && rect.yMin >= y && rect.yMax <= visibleYMax)
                return;

            // Kept in a field so subclasses can read the last target after the call.
            this.targetContentOffset = GetTargetContentOffset(rect);
            if (animated)
                SetContentOffsetAnimated(targetContentOffset);
            else
            {
                ContentOffset = targetContentOffset;
            }
        }

        public void ScrollToTop(bool animated = false)
        {
            ScrollToY(0, animated);
        }

        public void ScrollToBottom(bool animated = false)
        {
            // May be negative when content is shorter than the view; the ContentOffsetY setter
            // clamps it to 0.
            ScrollToY(Content.Height - Height, animated);
        }

        private void ScrollToY(float offset, bool animated = false)
        {
            if (animated)
                SetContentOffsetYAnimated(offset);
            else
                ContentOffsetY = offset;
        }

        protected Vector2 targetContentOffset;

        protected virtual Vector2 GetTargetContentOffset(Rect rect)
        {
            Vector2 c = ContentOffset;

            // Scrolls the least distance that shows the rect. When the rect is larger than the
            // view, its min edge wins, because only one branch runs per axis.
            if (rect.xMin < c.x)
                c.x = rect.xMin;
            else if (rect.xMax > c.x + Width)
                c.x = rect.xMax - Width;

            if (rect.yMin < c.y)
                c.y = rect.yMin;
            else if (rect.yMax > c.y + Height)
                c.y = rect.yMax - Height;

            return c;
        }

        protected override void Initialize()
        {
            base.Initialize();

            Viewport = Create<UIView>(transform, "Viewport");
            Viewport.MaskChildren = true;
            Viewport.MaskComponent.showMaskGraphic = false;

            Content = Create<UIRect>(Viewport.transform, "Content");

            HorizontalScrollBar = Create<UIScrollbar>(transform, "HorizontalScrollBar");
            HorizontalScrollBar.Direction = Scrollbar.Direction.LeftToRight;

            VerticalScrollBar = Create<UIScrollbar>(transform, "VerticalScrollBar");
            VerticalScrollBar.Direction = Scrollbar.Direction.BottomToTop;

            // The Scrollbar components must exist before they are assigned to the ScrollRect,
            // which is why the scrollbars are created above.
            ScrollRectComponent = this.AddComponent<CustomScrollRect>();
            ScrollRectComponent.scrollSensitivity = ScrollSensitivity;
            ScrollRectComponent.movementType = DefaultMovementType;
            ScrollRectComponent.viewport = Viewport.RectTransform;
            ScrollRectComponent.content = Content.RectTransform;
            ScrollRectComponent.horizontalScrollbar = HorizontalScrollBar.ScrollbarComponent;
            // This visibility mode hides a scrollbar when its axis doesn't overflow and gives its
            // space back to the viewport.
            ScrollRectComponent.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            ScrollRectComponent.verticalScrollbar = VerticalScrollBar.ScrollbarComponent;
            ScrollRectComponent.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;

            // Runs after the directions are set, because Thickness picks width or height from the
            // direction.
            SetScrollbarThickness(20);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (HorizontalScrollBar != null)
                HorizontalScrollBar.Layout(0, 1, 0, 1, 0, 0, 0, 0);

            if (VerticalScrollBar != null)
                VerticalScrollBar.Layout(1, 0, 1, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// x widens the area above or left of the item, y widens it below or right, so a little
        /// surrounding space also comes into view.
        /// </summary>
        public Vector2 EnsureVisibleHorizontalMargins { get; set; } = Vector2.one * 1f;
        public Vector2 EnsureVisibleVerticalMargins { get; set; } = Vector2.one * 1f;

        public virtual void EnsureVisible(UIRect item)
        {
            // Returns silently when the item isn't positioned relative to Content.
            if (!item.TryGetPositionInParent(Content, out var position))
                return;

            var rect = new Rect(position, item.Size);

            // Immediate, with no animation. Each axis is adjusted only when scrolling on it is
            // enabled.
            if (Vertical && NeedsAdjustContentOffset(ContentOffsetY, Height, rect.yMin, rect.yMax, EnsureVisibleVerticalMargins, out float newY))
                ContentOffsetY = newY;

            if (Horizontal && NeedsAdjustContentOffset(ContentOffsetX, Width, rect.xMin, rect.xMax, EnsureVisibleHorizontalMargins, out float newX))
                ContentOffsetX = newX;
        }

        protected static bool NeedsAdjustContentOffset(float currentOffset, float contentSize, float min, float max, Vector2 margins, out float newOffset)
        {
            newOffset = currentOffset;

            // The leading edge never goes below 0. Example: item at 5 with margin 10 gives min 0,
            // not -5.
            min = Math.Max(0, min - margins.x);
            max += margins.y;

            // Item overflows on both sides, no adjustment
            if (min < currentOffset && max > (currentOffset + contentSize))
                return false;

            // Too high
            if (min < currentOffset)
                newOffset = min;

            // Too low
            if (max > (currentOffset + contentSize))
                newOffset = max - contentSize;

            // Reports true only when a real change is needed, so callers skip redundant writes.
            return newOffset != currentOffset;
        }
    }
}
