/*
 * Shows a Lottie animation as this UI Toolkit element's background image. It falls back to a
 * static vector or texture when Lottie is unsupported, or when no animation asset is set but a
 * fallback is. Changing the asset, render size or fallbacks goes through Reload, which tears down
 * the renderer and its texture and builds new ones. Attaching to a panel reloads and starts a
 * zero-interval scheduled item. Detaching disposes the renderer. The renderer's OnRendered event
 * stores the latest pixel buffer, and the scheduled ApplyTexture copies it into the texture.
 * Clicking the element plays the animation.
 */
using System;
using Sydenor.LottieLib;
using Sydenor.UI.Common;
using Sydenor.UI.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Unity.Collections;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Image
{
    [UxmlElement]
    public class LottieImage : VisualElement
    {
        [UxmlAttribute]
        public LottieAnimationAsset AnimationAsset
        {
            get => animationAsset;
            set
            {
                // Skipping an equal asset avoids disposing and rebuilding the renderer for an
                // assignment that changes nothing.
                if (animationAsset == value) return;
                animationAsset = value;
                Reload();
            }
        }

        [UxmlAttribute]
        [Tooltip("When played, animation will loop until stopped")]
        public bool Repeat { get; set; }

        [UxmlAttribute]
        [Tooltip("Animation will start playing immediately")]
        public bool StartOnLoad { get; set; }

        [UxmlAttribute]
        [Tooltip("Width in which the animation is rendered")]
        public int AnimationWidth
        {
            get => width;
            set
            {
                if (width == value) return;
                width = value;
                Reload();
            }
        }

        [UxmlAttribute]
        [Tooltip("Height in which the animation is rendered")]
        public int AnimationHeight
        {
            get => height;
            set
            {
                if (height == value) return;
                height = value;
                Reload();
            }
        }

        [UxmlAttribute]
        public Texture2D FallbackImage
        {
            get => fallbackImage;
            set
            {
                // Unlike the other setters, this has no equality check, so every assignment
                // reloads, even when the animation renderer is active.
                fallbackImage = value;
                Reload();
            }
        }

        [UxmlAttribute]
        public VectorImage FallbackVector
        {
            get => fallbackVector;
            set
            {
                fallbackVector = value;
                Reload();
            }
        }

        private LottieAnimationAsset animationAsset;
        private Texture2D texture;
        /// <summary>
        /// Null means no new frame is pending. If several frames render between scheduler ticks,
        /// only the last one is kept.
        /// </summary>
        private NativeArray<Color32>? lastRenderedData;
        private int width = 128;
        private int height = 128;
        private Texture2D fallbackImage;
        private VectorImage fallbackVector;

        public Action OnAnimationStop { get; set; }

        /// <summary>
        /// The colour the rendered frames (or the fallback picture) are tinted with.
        /// </summary>
        public Color Tint
        {
            get => style.unityBackgroundImageTintColor.value;
            set => style.unityBackgroundImageTintColor = value;
        }

        private LottieRenderingCore animationRenderer;

        public LottieImage()
        {
            RegisterCallback<AttachToPanelEvent>(OnAttach);
            RegisterCallback<DetachFromPanelEvent>(OnDetach);

            this.Clicked(Play);

            // Animation frames are shown flipped vertically. Reload resets the scale to one for
            // fallback pictures and restores the flip for animations.
            style.scale = new Vector2(1, -1);
        }

        public void Play()
        {
            if (!SystemSupportHelper.IsLottieSupported) return;
            // Does nothing while no renderer exists, such as before attaching or while a fallback
            // picture is shown.
            animationRenderer?.PlayAnimation(true);
        }

        public void Stop()
        {
            if (!SystemSupportHelper.IsLottieSupported) return;
            // Stopping rewinds to the first frame rather than clearing the element.
            animationRenderer?.RenderFirstFrame();
        }

        public void Restart() => Play();

        public void SetAnimationAssets(string lottieAssetPath = null, string fallbackImagePath = null,
            string fallbackVectorPath = null)
        {
            // The Lottie asset is tried first, and a successful load returns without touching the
            // fallbacks. A failed load still assigns null, which triggers a Reload. After that,
            // the vector fallback wins over the image, and only one of them is loaded.
            if (SystemSupportHelper.IsLottieSupported && !string.IsNullOrEmpty(lottieAssetPath))
            {
                AnimationAsset = Resources.Load<LottieAnimationAsset>(lottieAssetPath);
                if (AnimationAsset != null) return;
            }

            if (!string.IsNullOrEmpty(fallbackVectorPath))
            {
                FallbackVector = Resources.Load<VectorImage>(fallbackVectorPath);
            }
            else if (!string.IsNullOrEmpty(fallbackImagePath))
            {
                FallbackImage = Resources.Load<Texture2D>(fallbackImagePath);
            }
        }

        private void OnAttach(AttachToPanelEvent evt)
        {
            Reload();
            if (!SystemSupportHelper.IsLottieSupported) return;
            // The ??= keeps reattachment from creating a second scheduled item. The item is only
            // created when Lottie is supported.
            applyTexture ??= schedule.Execute(ApplyTexture).Every(0);
        }

        private IVisualElementScheduledItem applyTexture;

        private void OnDetach(DetachFromPanelEvent evt)
        {
            // OnAttach rebuilds everything through Reload, so detach and reattach cycles are
            // balanced.
            DisposeRenderer();
        }

        private void Reload()
        {
            // Disposing first unhooks the previous renderer's events and destroys its texture
            // before any replacement is created.
            DisposeRenderer();

            // When Lottie is unsupported and no fallback exists, the background is set from a null
            // texture and the element is hidden.
            if (!SystemSupportHelper.IsLottieSupported ||
                (animationAsset == null && (fallbackVector != null || fallbackImage != null)))
            {
                style.backgroundImage = fallbackVector != null
                    ? Background.FromVectorImage(fallbackVector)
                    : Background.FromTexture2D(fallbackImage);
                this.SetVisible(fallbackVector != null || fallbackImage != null);
                style.scale = Vector2.one;
                return;
            }

            // With no asset and no fallback, the element is left without a background.
            if (animationAsset == null) return;

            animationRenderer = new LottieRenderingCore(animationAsset, new Vector2Int(width, height), Repeat);
            animationRenderer.OnRendered += FrameRendered;
            animationRenderer.OnAnimationEnded += AnimationEnded;
            texture = animationRenderer.CreateTexture();
            style.backgroundImage = texture;
            style.scale = new Vector2(1, -1);
            if (StartOnLoad) animationRenderer.PlayAnimation(true);
            else animationRenderer.RenderFirstFrame();
        }

        private void DisposeRenderer()
        {
            if (animationRenderer != null)
            {
                animationRenderer.OnRendered -= FrameRendered;
                animationRenderer.OnAnimationEnded -= AnimationEnded;
                animationRenderer.Dispose();
                animationRenderer = null;
            }

            if (texture != null)
            {
                // The style is cleared before the texture is destroyed, so it never points at a
                // destroyed texture.
                style.backgroundImage = (Texture2D)null;
                UnityEngine.Object.DestroyImmediate(texture);
                texture = null;
            }

            // Dropping the pending frame keeps ApplyTexture from pushing pixels from the disposed
            // renderer into a later texture.
            lastRenderedData = null;
        }

        private void AnimationEnded() => OnAnimationStop?.Invoke();

        private void ApplyTexture()
        {
            // Runs on every scheduler tick. The texture and renderer are created together in
            // Reload and dropped together in DisposeRenderer, so a non-null texture implies a
            // renderer.
            if (lastRenderedData == null || texture == null) return;
            animationRenderer.UpdateTextureData(texture, lastRenderedData.Value);
            // Passing true also recalculates mipmaps when the texture is uploaded.
            texture.Apply(true);
            lastRenderedData = null;
        }

        private void FrameRendered(NativeArray<Color32> renderedPixels)
        {
            // Only the reference is stored here; the upload is deferred to ApplyTexture on the
            // element's scheduler.
            lastRenderedData = renderedPixels;
        }
    }
}
