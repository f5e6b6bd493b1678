/*
 * Shows a RawImage texture fetched through MediaCache. The URL is either the raw one or an
 * image-service URL built from the view's size, fit-in mode, alignment and optional blur. Url,
 * LoadRawImage and Blurred reset the service URL and reload; loading waits for a positive size,
 * and each resize refits the UV rectangle. The texture made for each load is tracked by instance
 * ID, so it can be destroyed when replaced, when the view is destroyed, on disable, or on a
 * low-memory warning. The last two cases set reloadOnEnable, which blocks loading until OnEnable
 * fetches the image again. Raw images are blurred locally when Blurred is set.
 */
using System;
using Sydenor.Backend.Http;
using Sydenor.Backend.Sys.Images;
using Sydenor.Imagor;
using Sydenor.UI.Common.Tiles.Utils;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Common
{
    public class UICachedRawImageView : UIRawImageView
    {
        private const float DefaultRelativeBlurAmount = 0.2f;
        /// <summary>
        /// Fraction of the view or texture size used for blurred images, both in the service
        /// request and in the local blur.
        /// </summary>
        private const float BlurredImageDownsampleRatio = 0.3f;

        public Action Loaded;

        public float RelativeBlurAmount { get; set; } = DefaultRelativeBlurAmount;

        [SerializeField] private string rawUrl;

        [SerializeField] private string imageServiceUrl;

        [SerializeField] private bool fitIn;

        [SerializeField] private bool blurred;

        [SerializeField] private bool loadRawImage;

        /// <summary>
        /// Set when OnDisable or OnLowMemoryWarning has freed the texture. While it is set,
        /// UpdateUrlAndReload and refresh events skip loading, and OnEnable reloads instead.
        /// </summary>
        private bool reloadOnEnable;

        private int lastTextureInstanceID;

        public bool Blurred
        {
            get => blurred;
            set
            {
                if (blurred == value)
                {
                    return;
                }

                blurred = value;
                imageServiceUrl = null;

                UpdateUrlAndReload();
            }
        }

        public bool LoadRawImage
        {
            get => loadRawImage;
            set
            {
                if (loadRawImage == value)
                {
                    return;
                }

                loadRawImage = value;
                imageServiceUrl = null;

                UpdateUrlAndReload();
            }
        }

        public bool FitIn
        {
            get => fitIn;
            set
            {
                // Only the UVs of the current texture are refitted here; the service URL is not
                // rebuilt.
                fitIn = value;
                AdjustUvs();
            }
        }

        public string Url
        {
            get => rawUrl;
            set
            {
                if (rawUrl == value)
                {
                    return;
                }

                rawUrl = value;
                imageServiceUrl = null;

                UpdateUrlAndReload();
            }
        }

        public bool UnloadOnDisable { get; set; }

        public bool IsLoaded { get; protected set; }

        public new Texture Texture
        {
            get => base.Texture;
            set
            {
                DestroyTexture();
                base.Texture = value;
            }
        }

        private void UpdateUrlAndReload()
        {
            if (string.IsNullOrEmpty(rawUrl))
            {
                return;
            }

            if (!loadRawImage)
            {
                if (Height <= 0.0f || Width <= 0.0f)
                {
                    return;
                }

                imageServiceUrl = GetServiceUrl(rawUrl);
            }

            // A view whose texture was freed leaves the fetch to OnEnable, but it still keeps the
            // new service URL.
            if (!reloadOnEnable)
            {
                ReloadUrl();
            }
        }

        private string GetServiceUrl(string rawUrl)
        {
            if (string.IsNullOrEmpty(rawUrl))
            {
                return null;
            }

            // For a 400 × 200 blurred view, the request is 120 × 60 with a blur of round(120 ×
            // 0.2) = 24.
            var size = blurred ? Size * BlurredImageDownsampleRatio : Size;
            ImagorImageSetup setup = ImagesUrlBuilder.BuildImage(rawUrl)
                .Resize(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.y))
                .FitIn(fitIn)
                .HorizontalAlign(HorizontalAlignment)
                .VerticalAlign(VerticalAlignment);
            if (blurred)
            {
                setup = setup.Blur(Mathf.RoundToInt(Mathf.Max(size.x, size.y) * RelativeBlurAmount));
            }

            return setup.ToFullUrl();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            if (!loadRawImage && string.IsNullOrEmpty(imageServiceUrl))
            {
                UpdateUrlAndReload();
            }

            AdjustUvs();
        }

        private int TextureInstanceID => Texture != null
                    ? Texture.GetInstanceID()
                    : 0;

        protected override void Awake()
        {
            base.Awake();
            // Subscribed in Awake and removed only in OnDestroy, so inactive views also get the
            // warning; inactive views are the only case OnLowMemoryWarning acts on.
            LowMemoryWarning.lowMemory += OnLowMemoryWarning;
        }

        protected override void Initialize()
        {
            base.Initialize();

            IsLoaded = false;
            MediaCache.ItemRefreshed += MediaCache_ItemRefreshed;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (reloadOnEnable)
            {
                // using OnLowMemoryWarning scenario
                if (Texture == null)
                {
                    ReloadUrl();
                }

                // The flag is cleared even when a texture was already present, so later URL
                // changes load normally again.
                reloadOnEnable = false;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (UnloadOnDisable)
            {
                // DestroyTexture returns true only when it destroyed this view's own texture, so a
                // texture assigned from outside stays.
                reloadOnEnable = DestroyTexture();
            }
        }

        protected override void OnDestroy()
        {
            LowMemoryWarning.lowMemory -= OnLowMemoryWarning;
            MediaCache.ItemRefreshed -= MediaCache_ItemRefreshed;

            DestroyTexture();
            base.OnDestroy();
        }

        protected override void Update()
        {
            base.Update();

            // Ticking the Inspector field rebuilds the service URL and fetches the image again on
            // the next Update.
            if (debugForceReload)
            {
                debugForceReload = false;
                imageServiceUrl = null;
                UpdateUrlAndReload();
            }
        }

        private void LoadUrlData(byte[] data)
        {
            // The second argument is true exactly when SetTexture will blur the result locally.
            Texture2D urlTexture = global::PeldaRia.Utils.UIUtils.CreateTexture(data, blurred && loadRawImage);
            if (urlTexture == null)
            {
                return;
            }

            SetTexture(urlTexture);

            // print warning for large textures to detect not filtered server content
            if (loadRawImage
                && rawUrl != null
                && urlTexture.width * urlTexture.height > 1920 * 1080)
            {
                log.Warn("Using suspiciously large ({TextureWidth} x {TextureHeight}) image.\nSource URL: {SourceUrl}",
                    urlTexture.width, urlTexture.height, rawUrl);
            }

            IsLoaded = true;
            Loaded?.Invoke();
        }

        protected virtual void SetTexture(Texture2D texture)
        {
            // Service images already carry their blur in the URL, so only raw images are blurred
            // here, and only when their pixels can be read.
            if (blurred && loadRawImage)
            {
                if (texture.isReadable)
                {
                    texture = ApplyBlur(texture);
                }
                else
                {
                    log.Warn("Cannot apply blur to non-readable texture.");
                }
            }

            Texture = texture;
            // Recorded after the assignment so DestroyTexture frees only textures this view
            // created.
            lastTextureInstanceID = TextureInstanceID;
            AdjustUvs();
        }

        private void AdjustUvs()
        {
            if (RawImage == null || UvRect == null)
            {
                return;
            }

            // Reset first, so a view that is not fit-in, or that has no texture or size yet, shows
            // the whole texture.
            UvRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

            if (!fitIn)
            {
                return;
            }

            if (Texture == null || Texture.width <= 0 || Texture.height <= 0 || Width <= 0.0f || Height <= 0.0f)
            {
                return;
            }

            float textureRatio = (float)Texture.width / Texture.height;
            float viewRatio = Width / Height;
            // A 200 × 100 texture (ratio 2) in a 100 × 100 view gives newHeight 50, offset 25 and
            // UvRect (0, -0.5, 1, 2), so the image covers the middle half of the view's height.
            // The else branch does the same sideways.
            if (textureRatio > viewRatio)
            {
                float newHeight = Width / textureRatio;
                float verticalOffset = (Height - newHeight) / 2.0f;
                UvRect = new Rect(0, -verticalOffset / newHeight, 1.0f, Height / newHeight);
            }
            else
            {
                float newWidth = Height * textureRatio;
                float horizontalOffset = (Width - newWidth) / 2.0f;
                UvRect = new Rect(-horizontalOffset / newWidth, 0, Width / newWidth, 1.0f);
            }
        }

        private Texture2D ApplyBlur(Texture2D texture)
        {
            Vector2 size = new Vector2(texture.width, texture.height);

            size *= BlurredImageDownsampleRatio;
            var intSize = new Vector2Int(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.y));

            // A 1000 × 500 texture is reduced to 300 × 150 and blurred with radius 300 × 0.2 ×
            // 0.33 = 19.8.
            float radius = Mathf.Max(intSize.x, intSize.y) * RelativeBlurAmount * 0.33f;
            return TextureBlur.GetBlurredTexture(texture, intSize, radius);
        }

        private void ReloadUrl()
        {
            string requestedUrl = loadRawImage ? rawUrl : imageServiceUrl;

            IsLoaded = false;

            if (string.IsNullOrEmpty(requestedUrl))
            {
                return;
            }

            var data = MediaCache.Get(requestedUrl);
            LoadUrlData(data);
        }

        private bool DestroyTexture()
        {
            if (lastTextureInstanceID == 0)
            {
                return false;
            }

            // A texture that replaced the one made here is kept, and false is returned.
            if (TextureInstanceID != lastTextureInstanceID)
            {
                return false;
            }

            if (Texture != null)
            {
                Destroy(Texture);
            }

            lastTextureInstanceID = 0;
            return true;
        }

        private void MediaCache_ItemRefreshed(object sender, MediaCacheEventArgs e)
        {
            var requestedUrl = loadRawImage ? rawUrl : imageServiceUrl;

            if (e.Url != requestedUrl)
            {
                return;
            }

            // A view whose texture was freed ignores refreshes until OnEnable reloads.
            if (reloadOnEnable)
            {
                return;
            }

            LoadUrlData(e.Data);
        }

        private void OnLowMemoryWarning()
        {
            // Active views keep their texture, and a view already freed has nothing left to
            // release.
            if (ActiveInHierarchy || reloadOnEnable)
            {
                return;
            }

            reloadOnEnable = DestroyTexture();

            if (reloadOnEnable)
            {
                log.Info("Releasing view's texture because of low memory warning.");
            }
        }

        /// <summary>
        /// The alignments are passed into the service URL. Changing them does not rebuild a URL
        /// that was already built.
        /// </summary>
        public ImagorBuilder.ImageHorizontalAlign HorizontalAlignment { get; set; }
            = ImagorBuilder.ImageHorizontalAlign.Middle;

        public ImagorBuilder.ImageVerticalAlign VerticalAlignment { get; set; }
            = ImagorBuilder.ImageVerticalAlign.Middle;

        [Header("Debug")]
        [SerializeField]
        private bool debugForceReload;
    }
}
