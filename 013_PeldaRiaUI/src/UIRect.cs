/*
 * Wraps a RectTransform in a y-down, top-left coordinate model and adds edge, centre and depth
 * accessors, reflection-driven property animations and a deferred child-layout flag. Instances are
 * built through Create, which adds the component to a new GameObject and calls Initialize to
 * anchor and pivot it at the parent's top-left corner. Subclasses extend Initialize and override
 * LayoutChildren. Size changes reported by Unity set NeedsLayoutChildren according to
 * LayoutChildrenMode. Start, OnEnable and every Update run LayoutChildren only while that flag is
 * set, and Update first writes each running animation's current value into its property.
 */
using PeldaRia.UI.Animations;
using PeldaRia.UI.Controller;
using PeldaRia.UI.Events;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace PeldaRia.UI
{
    public class UIRect : UIBehaviourWithLog
    {
        /// <summary>
        /// A rect whose Position equals this value is treated as off-screen, and the position and
        /// scale walks below stop when they reach it.
        /// </summary>
        public static readonly Vector2 InactivePosition = new Vector2(int.MaxValue, int.MaxValue);

        /// <summary>
        /// Same value as InactivePosition, and Initialize assigns it, so a newly created rect reads
        /// as inactive until something sets its Position.
        /// </summary>
        public static readonly Vector2 DefaultPosition = new Vector2(int.MaxValue, int.MaxValue);

        public RectTransform RectTransform { get; private set; }

        public CanvasGroup CanvasGroupComponent { get; private set; }

        /// <summary>
        /// Width and Height each rebuild sizeDelta while keeping the other axis, so setting one
        /// never disturbs the other.
        /// </summary>
        public float Width
        {
            get { return RectTransform.sizeDelta.x; }
            set { RectTransform.sizeDelta = new Vector2(value, Height); }
        }

        public float Height
        {
            get { return RectTransform.sizeDelta.y; }
            set { RectTransform.sizeDelta = new Vector2(Width, value); }
        }

        public Vector2 Size
        {
            get { return RectTransform.sizeDelta; }
            set { RectTransform.sizeDelta = value; }
        }

        /// <summary>
        /// Negates y on both read and write. anchoredPosition grows upward, but Position grows
        /// downward from the parent's top edge, where Initialize anchors the rect. Position (10,
        /// 20) is stored as anchoredPosition (10, -20).
        /// </summary>
        public Vector2 Position
        {
            get { return RectTransform.anchoredPosition * new Vector2(+1, -1); }
            set { RectTransform.anchoredPosition = value * new Vector2(+1, -1); }
        }

        public Vector3 Scale
        {
            get { return RectTransform.localScale; }
            set { RectTransform.localScale = value; }
        }

        /// <summary>
        /// Reads as 1 while no CanvasGroup exists. The first write adds one, so even writing 1
        /// leaves a CanvasGroup on the object.
        /// </summary>
        public float Alpha
        {
            get { return CanvasGroupComponent == null ? 1.0f : CanvasGroupComponent.alpha; }
            set
            {
                if (CanvasGroupComponent == null)
                {
                    CanvasGroupComponent = AddComponent<CanvasGroup>();
                }

                CanvasGroupComponent.alpha = value;
            }
        }

        /// <summary>
        /// Each edge is Position shifted by the pivot's share of the scaled size. With the default
        /// top-left pivot, Position (10, 20), size 100x50 and scale 1 give Left 10, Top 20, Right
        /// 110 and Bottom 70. The setters move Position so that edge lands on the value, without
        /// changing the size.
        /// </summary>
        public float Top
        {
            get
            {
                float offset = (1.0f - RectTransform.pivot.y) * Height;

                return Position.y - offset * Scale.y;
            }
            set
            {
                float offset = (1.0f - RectTransform.pivot.y) * Height;

                Position = new Vector2(Position.x, value + offset * Scale.y);
            }
        }

        public float Left
        {
            get
            {
                float offset = RectTransform.pivot.x * Width;

                return Position.x - offset * Scale.x;
            }
            set
            {
                float offset = RectTransform.pivot.x * Width;

                Position = new Vector2(value + offset * Scale.x, Position.y);
            }
        }

        public float Bottom
        {
            get
            {
                float offset = RectTransform.pivot.y * Height;

                return Position.y + offset * Scale.y;
            }
            set
            {
                float offset = RectTransform.pivot.y * Height;

                Position = new Vector2(Position.x, value - offset * Scale.y);
            }
        }

        public float Right
        {
            get
            {
                float offset = (1.0f - RectTransform.pivot.x) * Width;

                return Position.x + offset * Scale.x;
            }
            set
            {
                float offset = (1.0f - RectTransform.pivot.x) * Width;

                Position = new Vector2(value - offset * Scale.x, Position.y);
            }
        }

        /// <summary>
        /// The offset runs from the pivot to the middle of the rect. With the top-left pivot and
        /// size 100x50 it is (50, 25), so Position (10, 20) gives Center (60, 45). Setting Center
        /// subtracts the same scaled offset.
        /// </summary>
        public Vector2 Center
        {
            get
            {
                return new Vector2(CenterX, CenterY);
            }
            set
            {
                var offset = new Vector2((0.5f - RectTransform.pivot.x), (RectTransform.pivot.y - 0.5f)) * Size;

                Position = new Vector2(value.x - offset.x * Scale.x, value.y - offset.y * Scale.y);
            }
        }

        public float CenterX
        {
            get
            {
                float offset = (0.5f - RectTransform.pivot.x) * Size.x;

                return Position.x + offset * Scale.x;
            }
            set
            {
                float offset = (0.5f - RectTransform.pivot.x) * Size.x;

                Position = new Vector2(value - offset * Scale.x, Position.y);
            }
        }

        public float CenterY
        {
            get
            {
                float offset = (RectTransform.pivot.y - 0.5f) * Size.y;

                return Position.y + offset * Scale.y;
            }
            set
            {
                float offset = (RectTransform.pivot.y - 0.5f) * Size.y;

                Position = new Vector2(Position.x, value - offset * Scale.y);
            }
        }

        /// <summary>
        /// Z lives only in localPosition, outside the 2D Position. It is copied out, changed and
        /// written back because Vector3 is a value type.
        /// </summary>
        public float Z
        {
            get { return RectTransform.localPosition.z; }
            set 
            {
                var position = RectTransform.localPosition;
                position.z = value;
                RectTransform.localPosition = position;
            }
        }

        /// <summary>
        /// Zero when the parent carries no UIRect, so Layout then measures against an empty area.
        /// </summary>
        public Vector2 ParentSize
        {
            get
            {
                UIRect parentUIRect = ParentRect;

                if (parentUIRect == null)
                {
                    return Vector2.zero;
                }

                return parentUIRect.Size;
            }
        }

        public UIRect ParentRect
        {
            get { return Parent != null ? Parent.GetComponent<UIRect>() : null; }
        }

        /// <summary>
        /// Reparents with SetParent's default behaviour, then forces local scale to one and Z to
        /// zero. The rect therefore keeps neither scale nor depth carried over from its former
        /// parent.
        /// </summary>
        public Transform Parent
        {
            get { return transform.parent; }
            set
            {
                transform.SetParent(value);
                transform.localScale = Vector3.one;
                Z = 0.0f;
            }
        }

        public void SetPositionAnimated(Vector2 position, float duration = 0.3f, Action completed = null)
        {
            SetPositionAnimated(position, duration, null, completed);
        }

        /// <summary>
        /// The animation starts from the value at the moment of the call. A later animation on the
        /// same property replaces this one in the dictionary, so the replaced completion callback
        /// never runs.
        /// </summary>
        public void SetPositionAnimated(Vector2 position, float duration, BaseAnimation.Interpolate curve, Action completed = null)
        {
            var animation = new Vector2Animation(Position, position, duration, completed, curve);

            AddAnimation("Position", animation);
        }

        public bool StopPositionAnimation()
        {
            return StopAnimation("Position");
        }

        public void SetSizeAnimated(Vector2 size, float duration = 0.3f, Action completed = null)
        {
            var animation = new Vector2Animation(Size, size, duration, completed);

            AddAnimation("Size", animation);
        }

        public bool StopSizeAnimation()
        {
            return StopAnimation("Size");
        }

        public void SetAlphaAnimated(float alpha, float duration = 0.3f, Action completed = null)
        {
            var animation = new FloatAnimation(Alpha, alpha, duration, completed);

            AddAnimation("Alpha", animation);
        }

        /// <summary>
        /// Null when Alpha is not animating.
        /// </summary>
        public FloatAnimation GetAlphaAnimation()
        {
            return GetAnimation("Alpha") as FloatAnimation;
        }

        public bool StopAlphaAnimation()
        {
            return StopAnimation("Alpha");
        }

        public void SetScaleAnimated(Vector3 scale, float duration = 0.3f, Action completed = null)
        {
            var animation = new Vector3Animation(Scale, scale, duration, completed);

            AddAnimation("Scale", animation);
        }

        public bool StopScaleAnimation()
        {
            return StopAnimation("Scale");
        }

        /// <summary>
        /// Walks up the UIRect parents, converting the position into each ancestor's space, and
        /// succeeds only on reaching parent. It fails when parent is null, when this rect or an
        /// ancestor before parent sits at InactivePosition, or when the chain ends first. On
        /// failure position is InactivePosition.
        /// </summary>
        public bool TryGetPositionInParent(UIRect parent, out Vector2 position)
        {
            if(parent == null || Position == InactivePosition)
            {
                position = InactivePosition;
                return false;
            }

            position = GetPositionInParent(Vector2.zero);

            UIRect rect = ParentRect;
            while(rect != null)
            {
                if(rect == parent)
                {
                    return true;
                }

                if (rect.Position == InactivePosition)
                {
                    break;
                }

                position = rect.GetPositionInParent(position);

                rect = rect.ParentRect;
            }

            position = InactivePosition;
            return false;
        }

        /// <summary>
        /// Returns this rect's top-left corner in its parent's space, plus basePosition scaled by
        /// this rect's scale. With the top-left pivot the offset is zero. With pivot (0.5, 0.5) and
        /// size 100x50 the offset is (-50, 25), so x moves left 50 and y moves up 25, times scale.
        /// </summary>
        public Vector2 GetPositionInParent(Vector2 basePosition)
        {
            Vector2 position = Position;

            Vector2 offset = (new Vector2(0, 1) - RectTransform.pivot) * Size;

            position = new Vector2(position.x + Scale.x * offset.x, position.y - Scale.y * offset.y);

            return position + basePosition * Scale;
        }

        /// <summary>
        /// Multiplies this rect's scale by each ancestor's scale up to, but not including, parent,
        /// and also stops at an inactive ancestor. A null parent or an inactive rect gives (1, 1,
        /// 1).
        /// </summary>
        public Vector3 GetScaleInParent(UIRect parent)
        {
            var scale = Vector3.one;

            if (parent == null || Position == InactivePosition)
            {
                return scale;
            }

            scale = Scale;

            UIRect rect = ParentRect;
            while (rect != null)
            {
                if (rect == parent || rect.Position == InactivePosition)
                {
                    break;
                }

                scale = new Vector3(scale.x * rect.Scale.x, scale.y * rect.Scale.y, scale.z * rect.Scale.z);

                rect = rect.ParentRect;
            }

            return scale;
        }

        /// <summary>
        /// Adds raw Positions up the chain, ignoring pivots and scales, and stops at the first
        /// UIScreen ancestor, whose own Position is left out. With no screen above, or an inactive
        /// ancestor reached first, it reports InactivePosition and a null screen.
        /// </summary>
        public bool TryGetPositionOnScreen(out Vector2 position, out UIScreen screen)
        {
            if (Position == InactivePosition)
            {
                position = InactivePosition;
                screen = null;
                return false;
            }

            position = Position;

            UIRect rect = ParentRect;
            while (rect != null)
            {
                if(rect is UIScreen)
                {
                    screen = rect as UIScreen;
                    return true;
                }

                if (rect.Position == InactivePosition)
                {
                    break;
                }

                position += rect.Position;

                rect = rect.ParentRect;
            }

            position = InactivePosition;
            screen = null;
            return false;
        }

        public void SetScale(float scale)
        {
            Scale = scale * Vector3.one;
        }

        /// <summary>
        /// Keeps the current z scale, unlike SetScale.
        /// </summary>
        public void SetScaleXY(float scale)
        {
            var z = Scale.z;
            Scale = new Vector3(scale, scale, z);
        }

        public void SetAsFirstSibling()
        {
            transform.SetAsFirstSibling();
        }

        public void SetAsLastSibling()
        {
            transform.SetAsLastSibling();
        }

        public int GetSiblingIndex()
        {
            return transform.GetSiblingIndex();
        }

        public void SetSiblingIndex(int index)
        {
            transform.SetSiblingIndex(index);
        }

        private bool isActive;
        public bool Hidden { get { return !Active; } set { Active = !value; } }
        /// <summary>
        /// Reports the cached flag rather than gameObject.activeSelf, and calls SetActive only when
        /// the requested value differs from that flag.
        /// </summary>
        public bool Active
        {
            get { return isActive; }
            set
            {
                if (value != isActive)
                {
                    gameObject.SetActive(value);
                    isActive = value;
                }
            }
        }
        
        /// <summary>
        /// Unlike Active, this also turns false when any parent is inactive.
        /// </summary>
        public bool ActiveInHierarchy
        {
            get { return gameObject.activeInHierarchy; }
        }

        public bool HiddenInHierarchy
        {
            get { return !gameObject.activeInHierarchy; }
        }

        public T AddComponent<T>() where T : Component
        {
            return gameObject.AddComponent<T>();
        }

        public bool NeedsLayoutChildren { get; set; }

        /// <summary>
        /// Initialize is called here right after AddComponent, so a UIRect gets its RectTransform
        /// and anchors only through a Create overload. A null or empty name falls back to the type
        /// name.
        /// </summary>
        public static T Create<T>(string name = null) where T : UIRect
        {
            if (string.IsNullOrEmpty(name))
            {
                name = typeof(T).Name;
            }

            GameObject go = new GameObject(name);
            T component = go.AddComponent<T>();
            component.Initialize();

            return component;
        }

        /// <summary>
        /// The controller U is added before Initialize, so it is already on the GameObject while
        /// Initialize runs. Only the rect is returned.
        /// </summary>
        public static T Create<T, U>(string name = null) where T : UIRect where U : ViewController
        {
            if (string.IsNullOrEmpty(name))
            {
                name = typeof(T).Name;
            }

            GameObject go = new GameObject(name);
            T component = go.AddComponent<T>();
            U controller = go.AddComponent<U>();
            component.Initialize();

            return component;
        }

        /// <summary>
        /// Parent is set after Initialize, so the Parent setter's scale and Z reset applies to the
        /// finished component.
        /// </summary>
        public static T Create<T>(Transform parent, string name = null) where T : UIRect
        {
            var component = Create<T>(name);
            component.Parent = parent;

            return component;
        }

        public static T Create<T, U>(Transform parent, string name = null) where T : UIRect where U : ViewController
        {
            T component = Create<T, U>(name);
            component.Parent = parent;

            return component;
        }

        protected virtual void Initialize()
        {
            // Anchors and pivot all sit at the parent's top-left corner, which the y-down Position
            // and the edge properties depend on.
            RectTransform = AddComponent<RectTransform>();
            RectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
            RectTransform.anchorMin = new Vector2(0.0f, 1.0f);
            RectTransform.anchorMax = new Vector2(0.0f, 1.0f);
            RectTransform.pivot = new Vector2(0.0f, 1.0f);
            RectTransform.sizeDelta = new Vector2(0.0f, 0.0f);

            Position = DefaultPosition;

            gameObject.layer = 5;

            isActive = gameObject.activeSelf;// status in Start() may be wrong

            // Automatically handle escape key
            if(this is IEscapeHandler)
            {
                AddComponent<EscapeInput>();
            }
        }

        protected enum LayoutChildrenModeType
        {
            /// <summary>
            /// None, like the modes below it, never requests layout on a size change. Both requests
            /// it on every dimension-change event, and Width and Height only when their own axis
            /// moved.
            /// </summary>
            None,
            Width,
            Height,
            Both,
            // The modes below are set by views of Sydenor.UI; here they act as None: a size change
            // does not ask for a layout.
            FitContent,
            Row,
            LockChildrenToParents,
            Manually,
            CustomLayout,
            IfNeeded,
            OwnManager,
            RelativeToContent
        }

        protected LayoutChildrenModeType LayoutChildrenMode { get; set; } = LayoutChildrenModeType.Both;
        /// <summary>
        /// Subclasses call this first and then place their children. Clearing the flag here stops
        /// LayoutChildrenIfNeeded from repeating the layout every frame.
        /// </summary>
        protected virtual void LayoutChildren()
        {
            NeedsLayoutChildren = false;
        }

        public virtual void LayoutChildrenIfNeeded()
        {
            if (NeedsLayoutChildren)
            {
                LayoutChildren();
            }
        }

        /// <summary>
        /// Places the rect in the parent's area less the insets, at the anchor fraction of that
        /// area, shifted back by the pivot fraction of its scaled size. Example: parent 400x300, 20
        /// left and right insets, anchor and pivot 0.5, size 100x50 at scale 1. Then w is 360, x is
        /// 20 + 180 - 50 = 150, and y is 150 - 25 = 125.
        /// </summary>
        public void Layout(float anchorX, float anchorY, float pivotX, float pivotY, float leftInset = 0.0f, float topInset = 0.0f, float rightInset = 0.0f, float bottomInset = 0.0f)
        {
            float w = ParentSize.x - (leftInset + rightInset);
            float h = ParentSize.y - (bottomInset + topInset);

            float x = leftInset + anchorX * w - pivotX * (Size.x * Scale.x);
            float y = topInset + anchorY * h - pivotY * (Size.y * Scale.y);

            Position = new Vector2(x, y);
        }

        protected override void Start()
        {
            base.Start();

            LayoutChildrenIfNeeded();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            LayoutChildrenIfNeeded();
        }

        /// <summary>
        /// Animations run before layout, so a layout handled this frame sees the values they just
        /// wrote.
        /// </summary>
        protected virtual void Update()
        {
            UpdateAnimations();

            LayoutChildrenIfNeeded();
        }

        /// <summary>
        /// The key is the PropertyInfo that GetType().GetProperty finds for the name. The name must
        /// therefore match a public property of the runtime type whose setter accepts the
        /// animation's value, and a second animation with the same name replaces the first.
        /// </summary>
        protected void AddAnimation(string name, BaseAnimation animation)
        {
            if (animations == null)
            {
                animations = new Dictionary<PropertyInfo, BaseAnimation>();
            }

            PropertyInfo property = GetType().GetProperty(name);

            animations[property] = animation;
        }

        protected BaseAnimation GetAnimation(string name)
        {
            if (animations == null)
            {
                return null;
            }

            PropertyInfo property = GetType().GetProperty(name);
            BaseAnimation animation;
            animations.TryGetValue(property, out animation);

            return animation;
        }

        protected bool StopAnimation(string name)
        {
            if (animations == null)
            {
                return false;
            }

            PropertyInfo property = GetType().GetProperty(name);

            return animations.Remove(property);
        }

        protected Dictionary<PropertyInfo, BaseAnimation> animations;

        /// <summary>
        /// Every entry writes its current value through reflection each frame, including the final
        /// frame of a finished animation. Callbacks run only after the finished entries are
        /// removed, so a callback can start a new animation on the same property without it being
        /// deleted.
        /// </summary>
        protected void UpdateAnimations()
        {
            if (animations == null)
            {
                return;
            }

            var finishedPropertyInfos = new List<PropertyInfo>();
            var completedAnimations = new List<BaseAnimation>();

            foreach (KeyValuePair<PropertyInfo, BaseAnimation> entry in animations)
            {
                PropertyInfo property = entry.Key;
                BaseAnimation animation = entry.Value;

                property.SetValue(this, animation.GetValue());

                if (animation.IsFinished)
                {
                    // Remove animation in first iteration otherwise animations added only in animation completed event
                    // won't be executed in this round since .NET dictionary does not support changes during iteration.
                    finishedPropertyInfos.Add(property);

                    if (animation.Completed != null)
                    {
                        completedAnimations.Add(animation);
                    }
                }
            }

            foreach (PropertyInfo info in finishedPropertyInfos)
            {
                animations.Remove(info);
            }

            foreach(BaseAnimation animation in completedAnimations)
            {
                animation.Completed();
            }

            // If in above events animations are manipulated they can get into inconsistent state,
            // to allow easier recovery without checking state it is wiped clean if empty at the end of update
            if(animations != null && animations.Count == 0)
            {
                animations = null;
            }
        }

        /// <summary>
        /// Drops every running animation without calling its completion callback.
        /// </summary>
        public void StopAllAnimations()
        {
            if(animations != null)
            {
                animations.Clear();
                animations = null;
            }
        }

        /// <summary>
        /// True exactly while the dictionary exists. It turns false at the end of the update in
        /// which the last animation finishes, or when StopAllAnimations runs.
        /// </summary>
        public bool IsAnimating { get { return animations != null; } }

        /// <summary>
        /// Returns the largest Bottom among children that are active themselves and carry a UIRect,
        /// in this rect's y-down space. Because it starts at 0, the result is 0 when there are no
        /// such children or all of them lie above the top edge.
        /// </summary>
        protected float GetLowestItemBottom()
        {
            float height = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform childTransform = transform.GetChild(i);

                if (childTransform == null || !childTransform.gameObject.activeSelf)
                {
                    continue;
                }

                UIRect childRect = childTransform.GetComponent<UIRect>();

                if (childRect == null)
                {
                    continue;
                }

                height = Mathf.Max(childRect.Bottom, height);
            }

            return height;
        }

        private Vector2 currentSize;

        public Action SizeChanged;

        /// <summary>
        /// Width and Height modes compare against the size stored at the end of the last completed
        /// event, with a 0.1 tolerance. In Width mode, a change from (100, 50) to (100.05, 80)
        /// requests no layout. SizeChanged fires on every event once RectTransform is set, and
        /// events arriving before Initialize assigns it leave currentSize untouched.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            if(LayoutChildrenMode == LayoutChildrenModeType.Both ||
                (LayoutChildrenMode == LayoutChildrenModeType.Width && Math.Abs(currentSize.x - Size.x) > 0.1f) ||
                (LayoutChildrenMode == LayoutChildrenModeType.Height && Math.Abs(currentSize.y - Size.y) > 0.1f))
            {
                NeedsLayoutChildren = true;
            }

            if (RectTransform == null)
            {
                return;
            }

            if(SizeChanged != null)
            {
                SizeChanged();
            }

            currentSize = Size;
        }
    }
}
