// Stand-in for UnityEngine.UI.ScrollRect (the engine's UI module): moves a content rectangle
// inside a viewport. The normalized positions (0 at the left and bottom, 1 at the right and top)
// are read from and written to the content's place against the viewport; drags and wheel scrolls
// move the content, clamped or elastic at the edges, with inertia after a drag; once a frame
// (LateUpdate) the content is brought back inside, the scrollbars follow, hide or show, the
// viewport is stretched beside them when asked, and onValueChanged is invoked when anything moved.
// Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public enum ScrollbarVisibility
        {
            Permanent,
            AutoHide,
            AutoHideAndExpandViewport
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Scrollbar horizontalScrollbarField;
        private Scrollbar verticalScrollbarField;

        // Bounds in the view rectangle's local space: min corner and size.
        private Vector2 viewMin, viewSize, contentMin, contentSize;
        private Vector2 prevPosition;
        private Vector2 prevViewMin, prevViewSize, prevContentMin, prevContentSize;
        private bool hasPrevData;
        private bool dragging;
        private Vector2 pointerStartLocalCursor;
        private Vector2 contentStartPosition;

        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public MovementType movementType { get; set; } = MovementType.Elastic;

        public float elasticity { get; set; } = 0.1f;

        /// <summary>
        /// Unlike the engine, where inertia is a public setting, this is a private field that
        /// nothing assigns, so inertia is always on. LateUpdate's branch that drops the velocity
        /// without inertia is never reached, and the drag velocity is always tracked.
        /// </summary>
        private bool inertia = true;

        public float decelerationRate { get; set; } = 0.135f;

        public float scrollSensitivity { get; set; } = 1f;

        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }

        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        private Vector2 velocity;

        public Scrollbar horizontalScrollbar
        {
            get => horizontalScrollbarField;
            set
            {
                horizontalScrollbarField?.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                horizontalScrollbarField = value;
                // The engine removes this listener in OnDisable, and the vertical scrollbar's
                // listener too. Here both stay while the component is disabled, so a scrollbar
                // change still moves the content then.
                horizontalScrollbarField?.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
        }

        public Scrollbar verticalScrollbar
        {
            get => verticalScrollbarField;
            set
            {
                verticalScrollbarField?.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                verticalScrollbarField = value;
                verticalScrollbarField?.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected RectTransform viewRect => viewport != null ? viewport : transform as RectTransform;

        private Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

        public float horizontalNormalizedPosition
        {
            get
            {
                UpdateBounds();
                return NormalizedPosition(0);
            }
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get
            {
                UpdateBounds();
                return NormalizedPosition(1);
            }
            set => SetNormalizedPosition(value, 1);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
                return;
            UpdateBounds();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out pointerStartLocalCursor);
            contentStartPosition = content.anchoredPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
                return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out var localCursor))
                return;
            UpdateBounds();
            var position = contentStartPosition + (localCursor - pointerStartLocalCursor);
            var offset = CalculateOffset(position - content.anchoredPosition);
            position += offset;
            if (movementType == MovementType.Elastic)
            {
                // Past an edge the content follows the pointer less and less.
                if (offset.x != 0f)
                    position.x -= RubberDelta(offset.x, viewSize.x);
                if (offset.y != 0f)
                    position.y -= RubberDelta(offset.y, viewSize.y);
            }
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                dragging = false;
        }

        // The wheel moves the content by scrollSensitivity per step; on a one-axis view the larger
        // wheel axis scrolls it.
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null)
                return;
            UpdateBounds();
            var delta = data.scrollDelta;
            delta.y *= -1f;
            if (vertical && !horizontal)
            {
                if (Math.Abs(delta.x) > Math.Abs(delta.y))
                    delta.y = delta.x;
                delta.x = 0f;
            }
            if (horizontal && !vertical)
            {
                if (Math.Abs(delta.y) > Math.Abs(delta.x))
                    delta.x = delta.y;
                delta.y = 0f;
            }
            var position = content.anchoredPosition + delta * scrollSensitivity;
            if (movementType == MovementType.Clamped)
                position += CalculateOffset(position - content.anchoredPosition);
            SetContentAnchoredPosition(position);
            UpdateBounds();
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            var current = content.anchoredPosition;
            if (!horizontal)
                position.x = current.x;
            if (!vertical)
                position.y = current.y;
            if (position != current)
            {
                content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (content == null)
                return;
            UpdateBounds();
            float hidden = Get(contentSize, axis) - Get(viewSize, axis);
            float wantedMin = Get(viewMin, axis) - value * hidden;
            float move = wantedMin - Get(contentMin, axis);
            var position = content.anchoredPosition;
            float moved = Get(position, axis) + move;
            if (Math.Abs(Get(position, axis) - moved) > 0.01f)
            {
                position = axis == 0 ? new Vector2(moved, position.y) : new Vector2(position.x, moved);
                content.anchoredPosition = position;
                velocity = axis == 0 ? new Vector2(0f, velocity.y) : new Vector2(velocity.x, 0f);
                UpdateBounds();
            }
        }

        private void SetHorizontalNormalizedPosition(float value) => SetNormalizedPosition(value, 0);

        private void SetVerticalNormalizedPosition(float value) => SetNormalizedPosition(value, 1);

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLayout();
        }

        protected override void OnDisable()
        {
            dragging = false;
            velocity = Vector2.zero;
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            if (content != null)
                UpdateLayout();
        }

        protected virtual void LateUpdate()
        {
            if (content == null)
                return;
            UpdateLayout();
            UpdateBounds();
            float deltaTime = Time.unscaledDeltaTime;
            var offset = CalculateOffset(Vector2.zero);
            if (!dragging && (offset != Vector2.zero || velocity != Vector2.zero))
            {
                var position = content.anchoredPosition;
                var v = velocity;
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = Get(offset, axis);
                    float p = Get(position, axis);
                    float vel = Get(v, axis);
                    if (movementType == MovementType.Elastic && o != 0f)
                    {
                        // Springs back over about the elasticity's time.
                        float step = elasticity > 0f ? Math.Min(1f, deltaTime / elasticity) : 1f;
                        p += o * step;
                        vel = 0f;
                    }
                    else if (inertia)
                    {
                        vel *= (float)Math.Pow(decelerationRate, deltaTime);
                        if (Math.Abs(vel) < 1f)
                            vel = 0f;
                        p += vel * deltaTime;
                    }
                    else
                    {
                        vel = 0f;
                    }
                    position = Set(position, axis, p);
                    v = Set(v, axis, vel);
                }
                velocity = v;
                if (movementType == MovementType.Clamped)
                    position += CalculateOffset(position - content.anchoredPosition);
                SetContentAnchoredPosition(position);
            }
            if (dragging && inertia && deltaTime > 0f)
            {
                var newVelocity = (content.anchoredPosition - prevPosition) / deltaTime;
                velocity = new Vector2(
                    velocity.x + (newVelocity.x - velocity.x) * Math.Min(1f, deltaTime * 10f),
                    velocity.y + (newVelocity.y - velocity.y) * Math.Min(1f, deltaTime * 10f));
            }
            if (!hasPrevData || viewMin != prevViewMin || viewSize != prevViewSize || contentMin != prevContentMin ||
                contentSize != prevContentSize || content.anchoredPosition != prevPosition)
            {
                UpdateScrollbars();
                onValueChanged.Invoke(normalizedPosition);
                UpdatePrevData();
            }
        }

        private void UpdatePrevData()
        {
            prevPosition = content.anchoredPosition;
            prevViewMin = viewMin;
            prevViewSize = viewSize;
            prevContentMin = contentMin;
            prevContentSize = contentSize;
            hasPrevData = true;
        }

        private float NormalizedPosition(int axis)
        {
            float hidden = Get(contentSize, axis) - Get(viewSize, axis);
            if (hidden <= 0f)
                return Get(viewMin, axis) > Get(contentMin, axis) ? 1f : 0f;
            return (Get(viewMin, axis) - Get(contentMin, axis)) / hidden;
        }

        private void UpdateScrollbars()
        {
            if (horizontalScrollbarField != null)
            {
                horizontalScrollbarField.size = contentSize.x > 0f ? Mathf.Clamp01((viewSize.x - Math.Abs(CalculateOffset(Vector2.zero).x)) / contentSize.x) : 1f;
                horizontalScrollbarField.value = NormalizedPosition(0);
            }
            if (verticalScrollbarField != null)
            {
                verticalScrollbarField.size = contentSize.y > 0f ? Mathf.Clamp01((viewSize.y - Math.Abs(CalculateOffset(Vector2.zero).y)) / contentSize.y) : 1f;
                verticalScrollbarField.value = NormalizedPosition(1);
            }
        }

        // The view's and the content's bounds in the view's space; content smaller than the view
        // counts as the view's size, grown around its pivot.
        private void UpdateBounds()
        {
            var view = viewRect;
            if (view == null)
                return;
            var r = view.rect;
            viewMin = new Vector2(r.x, r.y);
            viewSize = new Vector2(r.width, r.height);
            if (content == null)
            {
                contentMin = viewMin;
                contentSize = Vector2.zero;
                return;
            }
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            foreach (var corner in corners)
            {
                var local = view.InverseTransformPoint(corner);
                min = new Vector2(Math.Min(min.x, local.x), Math.Min(min.y, local.y));
                max = new Vector2(Math.Max(max.x, local.x), Math.Max(max.y, local.y));
            }
            contentMin = min;
            contentSize = max - min;
            var pivot = content.pivot;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = Get(viewSize, axis) - Get(contentSize, axis);
                if (excess > 0f)
                {
                    contentMin = Set(contentMin, axis, Get(contentMin, axis) - excess * Get(pivot, axis));
                    contentSize = Set(contentSize, axis, Get(viewSize, axis));
                }
            }
        }

        // How far the content, moved by delta, must move back to stay inside the view.
        private Vector2 CalculateOffset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted)
                return offset;
            for (int axis = 0; axis < 2; axis++)
            {
                if (!(axis == 0 ? horizontal : vertical))
                    continue;
                float min = Get(contentMin, axis) + Get(delta, axis);
                float max = min + Get(contentSize, axis);
                float minOffset = Get(viewMin, axis) - min;
                float maxOffset = Get(viewMin, axis) + Get(viewSize, axis) - max;
                if (minOffset < -0.001f)
                    offset = Set(offset, axis, minOffset);
                else if (maxOffset > 0.001f)
                    offset = Set(offset, axis, maxOffset);
            }
            return offset;
        }

        // How much of an overshoot past the edge a drag keeps: less the further it goes.
        private static float RubberDelta(float overStretching, float viewSize) =>
            viewSize <= 0f ? 0f : (1 - 1 / (Math.Abs(overStretching) * 0.55f / viewSize + 1)) * viewSize * Math.Sign(overStretching);

        // Shows or hides the scrollbars that hide themselves, and stretches the viewport beside
        // those that expand it, as the layout pass does.
        private void UpdateLayout()
        {
            if (content == null)
                return;
            bool hExpand = horizontalScrollbarField != null && horizontalScrollbarVisibility == ScrollbarVisibility.AutoHideAndExpandViewport;
            bool vExpand = verticalScrollbarField != null && verticalScrollbarVisibility == ScrollbarVisibility.AutoHideAndExpandViewport;
            var view = viewport;
            if ((hExpand || vExpand) && view != null && view != transform)
            {
                view.anchorMin = Vector2.zero;
                view.anchorMax = Vector2.one;
                view.sizeDelta = Vector2.zero;
                view.anchoredPosition = Vector2.zero;
                UpdateBounds();
                var delta = Vector2.zero;
                // Unlike the engine, which also takes off the scrollbar spacing, the viewport is
                // shrunk here by the scrollbar's width or height alone. For example, a 20-wide
                // vertical scrollbar with overflowing content gives sizeDelta.x = -20.
                if (vExpand && contentSize.y > viewSize.y + 0.01f && verticalScrollbarField.transform is RectTransform vRect)
                    delta.x = -vRect.rect.width;
                if (hExpand && contentSize.x > viewSize.x + 0.01f && horizontalScrollbarField.transform is RectTransform hRect)
                    delta.y = -hRect.rect.height;
                if (delta != Vector2.zero)
                    view.sizeDelta = delta;
            }
            UpdateBounds();
            UpdateScrollbarVisibility(horizontalScrollbarField, horizontalScrollbarVisibility, contentSize.x > viewSize.x + 0.01f);
            UpdateScrollbarVisibility(verticalScrollbarField, verticalScrollbarVisibility, contentSize.y > viewSize.y + 0.01f);
        }

        private static void UpdateScrollbarVisibility(Scrollbar scrollbar, ScrollbarVisibility visibility, bool needed)
        {
            if (scrollbar == null)
                return;
            bool active = visibility == ScrollbarVisibility.Permanent || needed;
            if (scrollbar.gameObject.activeSelf != active)
                scrollbar.gameObject.SetActive(active);
        }

        private static float Get(Vector2 v, int axis) => axis == 0 ? v.x : v.y;

        private static Vector2 Set(Vector2 v, int axis, float value) => axis == 0 ? new Vector2(value, v.y) : new Vector2(v.x, value);
    }
}
