using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PeldaRia.UI.Animations;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    /// <summary>
    /// A UI component to display a solid filled rectangle, including to clip subcomponents.
    /// </summary>
    public class UIView : UIRect
    {
        /// <summary>
        /// Gets the image component.
        /// </summary>
        /// <value>The image component.</value>
        public Image ImageComponent { get; private set; }

        /// <summary>
        /// Gets the mask component.
        /// </summary>
        /// <value>The mask component.</value>
        public Mask MaskComponent { get; private set; }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>The color of the background.</value>
        public Color BackgroundColor
        {
            get => ImageComponent.color;
            set => ImageComponent.color = value;
        }

        private Vector4 cornerRadius;
        private bool needsUpdateCornerRadius;
        private UIImage borderImage;
        private Color borderColor;
        private float borderWidth;

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color of the border.</value>
        public Color BorderColor
        {
            get => borderColor;
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    if (borderImage != null)
                        borderImage.Color = borderColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the border.
        /// </summary>
        /// <value>The width of the border.</value>
        public float BorderWidth
        {
            get => borderWidth;
            set
            {
                if (borderWidth != value)
                {
                    borderWidth = value;
                    UpdateBorder();
                }
            }
        }

        /// <summary>
        /// Sets the color of the background. The background color is animated.
        /// </summary>
        /// <param name="color">The color to set.</param>
        /// <param name="duration">Duration in seconds of animation.</param>
        /// <param name="completed">The block is invoked when the animation completes successfully.</param>
        public void SetBackgroundColorAnimated(Color color, float duration = 0.3f, Action completed = null)
        {
            AddAnimation(nameof(BackgroundColor), new ColorAnimation(BackgroundColor, color, duration, completed));
        }

        /// <summary>
        /// Gets or sets the background sprite.
        /// </summary>
        /// <value>The background sprite.</value>
        public Sprite BackgroundSprite
        {
            get => ImageComponent.sprite;
            set
            {
                ImageComponent.sprite = value;
                ImageComponent.type = Image.Type.Simple;
                // An explicit sprite replaces any generated rounded-corner sprite and cancels a
                // pending corner update.
                cornerRadius = Vector4.zero;
                needsUpdateCornerRadius = false;
            }
        }

        /// <summary>
        /// Gets or sets the background corner radius.
        /// </summary>
        /// <value>The background corner radius.</value>
        /// <remarks>
        /// <para>The corner radius is applied only When the size of the component is fixed.</para>
        /// <para>Specify float.MaxValue to half the height.</para>
        /// </remarks>
        public Vector4 CornerRadius
        {
            get => cornerRadius;
            set
            {
                if (cornerRadius != value)
                {
                    cornerRadius = value;
                    // The sprite is rebuilt lazily in LateUpdate, so several changes in one frame
                    // cost a single rebuild.
                    needsUpdateCornerRadius = true;
                }
            }
        }

        /// <summary>
        /// Shared across all views. The key is radius plus border width, so identical corner styles
        /// reuse one sprite.
        /// </summary>
        private static readonly Dictionary<SpriteCacheKey, SpriteCacheItem> spriteCache = new Dictionary<SpriteCacheKey, SpriteCacheItem>();
        private const int MaxSpriteCacheCount = 128;

        /// <summary>
        /// Gets or sets a value indicating whether the sub component clips to fill.
        /// </summary>
        /// <value><c>true</c> if mask children; otherwise, <c>false</c>.</value>
        public bool MaskChildren
        {
            get => MaskComponent != null;
            set
            {
                if (value)
                {
                    if (MaskComponent == null)
                        MaskComponent = this.AddComponent<Mask>();
                }
                else
                {
                    if (MaskComponent != null)
                        Destroy(MaskComponent);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Graphic should be considered a target for raycasting.
        /// </summary>
        /// <value><c>true</c> if raycast target; otherwise, <c>false</c>.</value>
        public bool RaycastTarget
        {
            get => ImageComponent.raycastTarget;
            set => ImageComponent.raycastTarget = value;
        }

        /// <summary>
        /// Occurs when to initialize component.
        /// </summary>
        /// <remarks>
        /// The Initialize method of the base class is called before calling.
        /// </remarks>
        protected override void Initialize()
        {
            base.Initialize();
            ImageComponent = this.AddComponent<UnityEngine.UI.Image>();
            BackgroundColor = Color.clear;
        }

        protected override void Update()
        {
            base.Update();
            // A mask hides children when its graphic alpha is 0, so the alpha is raised to a
            // barely visible 0.005 to keep clipping active.
            if (MaskChildren && BackgroundColor.a == 0)
            {
                var c = BackgroundColor;
                c.a = 0.005f;
                BackgroundColor = c;
            }
        }

        protected virtual void LateUpdate()
        {
            if (needsUpdateCornerRadius)
            {
                UpdateCornerRadius();
                // The border sprite depends on the radius, so it is regenerated together with the
                // background.
                UpdateBorder();
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            LayoutBorder();
        }

        /// <summary>
        /// Sets the corner radius.
        /// </summary>
        /// <param name="radius">Radius.</param>
        public virtual void SetCornerRadius(float radius)
        {
            // float.MaxValue means a pill shape: half the current height. It is evaluated now and
            // won't follow later size changes.
            if (radius == float.MaxValue)
                radius = this.Height / 2;
            CornerRadius = radius * Vector4.one;
        }

        private void UpdateCornerRadius()
        {
            if (CornerRadius != Vector4.zero)
            {
                ImageComponent.sprite = GetSprite(CornerRadius);
                ImageComponent.type = UnityEngine.UI.Image.Type.Sliced;
            }
            else
            {
                ImageComponent.sprite = null;
                ImageComponent.type = UnityEngine.UI.Image.Type.Simple;
            }
            needsUpdateCornerRadius = false;
        }

        private void UpdateBorder()
        {
            if (BorderWidth > 0)
            {
                if (borderImage == null)
                {
                    borderImage = Create<UIImage>(transform, nameof(borderImage));
                    // Placed first so the border draws behind children.
                    borderImage.SetAsFirstSibling();
                    borderImage.ImageType = UnityEngine.UI.Image.Type.Sliced;
                    // The border must not block input to the view or its children.
                    borderImage.ImageComponent.raycastTarget = false;
                    LayoutBorder();
                }

                borderImage.Color = BorderColor;
                borderImage.Sprite = GetSprite(CornerRadius, BorderWidth);
            }
            else
            {
                if (borderImage != null)
                {
                    Destroy(borderImage.gameObject);
                    borderImage = null;
                }
            }
        }

        protected void LayoutBorder()
        {
            if (borderImage != null)
            {
                borderImage.Position = new Vector2(0, 0);
                borderImage.Size = Size;
            }
        }

        private static Sprite GetSprite(Vector4 radius, float borderWidth = 0)
        {
            var key = new SpriteCacheKey(radius, borderWidth);
            if (spriteCache.TryGetValue(key, out var item))
            {
                item.Time = DateTime.UtcNow;
                return item.Sprite;
            }
            else
            {
                var sprite = UIUtils.CreateSprite(radius, borderWidth);
                spriteCache.Add(key, new SpriteCacheItem(sprite));
                UpdateSpriteCache();
                return sprite;
            }
        }

        private static void UpdateSpriteCache()
        {
            // Least-recently-used eviction: the entry with the oldest access time is removed until
            // at most 128 remain. Evicted sprites are only dropped from the cache.
            while (spriteCache.Count > MaxSpriteCacheCount)
            {
                SpriteCacheKey selectedKey = default;
                var selectedTimestamp = DateTime.MaxValue;
                foreach (var e in spriteCache)
                {
                    var timestamp = e.Value.Time;
                    if (timestamp < selectedTimestamp)
                    {
                        selectedTimestamp = timestamp;
                        selectedKey = e.Key;
                    }
                }

                // Guards the case where no entry was selected.
                if (selectedTimestamp != DateTime.MaxValue)
                    spriteCache.Remove(selectedKey);
            }
        }

        /// <summary>
        /// Exact float equality is used, so radii that differ only by rounding produce separate
        /// cache entries.
        /// </summary>
        private struct SpriteCacheKey
        {
            public Vector4 Radius;
            public float BorderWidth;

            public SpriteCacheKey(Vector4 radius, float borderWidth)
            {
                this.Radius = radius;
                this.BorderWidth = borderWidth;
            }

            public override bool Equals(object obj)
            {
                return obj is SpriteCacheKey key && Equals(key);
            }

            public bool Equals(SpriteCacheKey other)
            {
                return Radius == other.Radius && BorderWidth == other.BorderWidth;
            }

            public override int GetHashCode()
            {
                return (Radius, BorderWidth).GetHashCode();
            }

            public static bool operator ==(SpriteCacheKey lhs, SpriteCacheKey rhs) => lhs.Equals(rhs);
            public static bool operator !=(SpriteCacheKey lhs, SpriteCacheKey rhs) => !(lhs == rhs);
        }

        private class SpriteCacheItem
        {
            public Sprite Sprite;
            public DateTime Time;

            public SpriteCacheItem(Sprite sprite)
            {
                this.Sprite = sprite;
                this.Time = DateTime.UtcNow;
            }
        }
    }
}
