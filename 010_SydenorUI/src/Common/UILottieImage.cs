/*
 * Shows a Lottie animation as a raw image by rendering frames into a texture that this view owns.
 * Changing the asset, the size or the fallback image calls Reload, which disposes the previous
 * renderer and texture and builds new ones. The renderer's OnRendered callback only stores the
 * pixel buffer, and Update copies it into the texture and applies it. When Lottie is unsupported,
 * the fallback texture is shown instead and playback calls do nothing.
 */
using System;
using Unity.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using Sydenor.LottieLib;
using Sydenor.UI.Utils;
using PeldaRia.UI;

namespace Sydenor.UI.Common
{
    public class UILottieImage: UIRawImageView
    {
        /// <summary>
        /// Render resolution in pixels, 128 by 128 until changed; a change rebuilds the renderer
        /// through Reload.
        /// </summary>
        private int width = 128, height = 128;

        private LottieAnimationAsset animationAsset;

        public LottieAnimationAsset AnimationAsset
        {
            get => animationAsset;
            set
            {
                if (animationAsset == value)
                    return;
                
                animationAsset = value;
                Reload();
            }
        }

        /// <summary>
        /// Read only when the renderer is constructed, so a change takes effect at the next Reload.
        /// </summary>
        public bool Repeat { get; set; }
        
        public bool StartOnLoad { get; set; }

        public int AnimationWidth
        {
            get => width;
            set
            {
                if(width == value) 
                    return;
                
                width = value;
                Reload();
            }
        }
        
        public int AnimationHeight
        {
            get => height;
            set
            {
                if(height == value) 
                    return;
                
                height = value;
                Reload();
            }
        }
        
        private Texture2D texture;
        private Texture2D fallbackTexture;

        public Texture2D FallbackImage
        {
            get => fallbackTexture;
            set
            {
                fallbackTexture = value;
                Reload();
            }
        }

        public void SetAnimationAsset(string path, int width = 128, int height = 128)
        {
            // Fields are set directly rather than through the properties, so the new asset and
            // size cause a single Reload instead of up to three.
            this.width = width;
            this.height = height;
           
            animationAsset = Resources.Load<LottieAnimationAsset>(path);
            Size = new Vector2(width, height);
            
            Reload();
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            
            // A negative V height flips the image vertically for rendered frames. Reload's
            // fallback path sets the normal rect (0,0,1,1) instead.
            RawImage.UvRect = new Rect(0,0,1,-1);
        }

        protected override void Start()
        {
            base.Start();
            
            if(StartOnLoad)
                Play();
        }

        protected override void OnDestroy()
        {
            animationRenderer?.Dispose();
            Object.Destroy(texture);
            texture = null;
            
            base.OnDestroy();
        }

        /// <summary>
        /// Holds the most recent frame from the renderer until Update uploads it; null means there
        /// is nothing new to upload.
        /// </summary>
        private NativeArray<Color32>? lastRenderedData;
        
        protected override void Update()
        {
            base.Update();
            
            if(lastRenderedData == null || texture == null || !SystemSupportHelper.IsLottieSupported)
                return;
            
            // The pixels are copied and applied during Update and then cleared, so each rendered
            // frame is uploaded at most once.
            animationRenderer.UpdateTextureData(texture, lastRenderedData.Value);
            texture.Apply();

            lastRenderedData = null;
        }

        public void Play()
        {
            if(!SystemSupportHelper.IsLottieSupported)
                return;
                
            animationRenderer?.PlayAnimation(true);
        }

        public void Stop()
        {
            if(!SystemSupportHelper.IsLottieSupported)
                return;
            
            animationRenderer?.RenderFirstFrame();
        }

        /// <summary>
        /// Same as Play.
        /// </summary>
        public void Restart() => Play();

        private LottieRenderingCore animationRenderer;

        private void Reload()
        {
            if (!SystemSupportHelper.IsLottieSupported)
            {
                // Without Lottie support the fallback is shown unflipped, and the image component
                // is disabled when there is no fallback texture, so nothing is drawn.
                RawImage.Texture = fallbackTexture;
                RawImage.UvRect = new Rect(0, 0, 1, 1);
                RawImage.RawImageComponent.enabled = fallbackTexture != null;
                return;
            }
            
            if (animationRenderer != null)
            {
                // The old renderer is unhooked and disposed first, so its late frames can no
                // longer reach the new texture.
                animationRenderer.OnRendered -= FrameRendered;
                animationRenderer.Dispose();
                animationRenderer = null;
            }
            
            if (texture != null)
            {
                RawImage.Texture = null;
                Object.DestroyImmediate(texture);  
                texture = null;
            }
           
            // Any pending frame belonged to the old renderer and its texture size, so it is
            // dropped.
            lastRenderedData = null;
            if (animationAsset == null)
                return;
            
            animationRenderer = new LottieRenderingCore(animationAsset, new Vector2Int(width, height), Repeat);
            animationRenderer.OnRendered += FrameRendered;
            
            texture = animationRenderer.CreateTexture();
            RawImage.Texture = texture;
            
            // The animation either plays at once or shows only its first frame.
            if(StartOnLoad)
                animationRenderer.PlayAnimation(true);
            else
                animationRenderer.RenderFirstFrame();
        }

        private void FrameRendered(NativeArray<Color32> renderedPixels) => lastRenderedData = renderedPixels;
    }
}
