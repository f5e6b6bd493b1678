/*
 * Shows either a local texture or a remote image in a UI Toolkit image element, falling back to a
 * default texture until something loads. Each property setter calls Reload, which resets what is
 * shown. For a remote URL it then builds a service URL sized to the element's content rect
 * (downscaled and blurred if requested, passed through unchanged for .svg) and asks MediaCache for
 * the bytes. Bytes come either at once from MediaCache.Get or later through
 * MediaCache.ItemRefreshed, which is subscribed only while the element is attached to a panel.
 * Decoded textures and vector images belong to the element and are destroyed when replaced or on
 * detach.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Http;
using Sydenor.Backend.Sys.Images;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Image
{
    [UxmlElement("RemoteImage")]
    public class RemoteImage : UnityEngine.UIElements.Image
    {
        [Serializable]
        public new class UxmlSerializedData : UnityEngine.UIElements.Image.UxmlSerializedData
        {
            [SerializeField, Header("Remote image properties")]
            private string Url;

            [SerializeField, Tooltip("Use local texture as an alternative way to remote image, default behavior works the same")]
            private Texture2D LocalImage;

            [SerializeField, Tooltip("Blurs the image, doesn't work for the default/local image")]
            private bool Blurred;

            [SerializeField]
            private HorizontalAlign HorizontalAlignment;

            [SerializeField]
            private VerticalAlign VerticalAlignment;

            [SerializeField, Tooltip("Default image will be shown when the URL is null/loading and no local image")]
            private Texture2D DefaultImage;

            /// <summary>
            /// Each *_UxmlAttributeFlags field tells Deserialize whether its matching attribute was
            /// set in UXML, so unset attributes keep the element's own field defaults.
            /// </summary>
            [SerializeField, UxmlIgnore, HideInInspector]
            private UxmlAttributeFlags Url_UxmlAttributeFlags;

            [SerializeField, UxmlIgnore, HideInInspector]
            private UxmlAttributeFlags LocalImage_UxmlAttributeFlags;

            [SerializeField, UxmlIgnore, HideInInspector]
            private UxmlAttributeFlags Blurred_UxmlAttributeFlags;

            [SerializeField, UxmlIgnore, HideInInspector]
            private UxmlAttributeFlags HorizontalAlignment_UxmlAttributeFlags;

            [SerializeField, UxmlIgnore, HideInInspector]
            private UxmlAttributeFlags VerticalAlignment_UxmlAttributeFlags;

            [SerializeField, UxmlIgnore, HideInInspector]
            private UxmlAttributeFlags DefaultImage_UxmlAttributeFlags;

            /// <summary>
            /// Maps each serialized field name to its UXML attribute name; the Conditional
            /// attribute keeps this call only in editor builds.
            /// </summary>
            [RegisterUxmlCache]
            [Conditional("UNITY_EDITOR")]
            public new static void Register() => UxmlDescriptionCache.RegisterType(typeof(UxmlSerializedData), new UxmlAttributeNames[] {
                new("Url", "url"),
                new("LocalImage", "local-image"),
                new("Blurred", "blurred"),
                new("HorizontalAlignment", "horizontal-alignment"),
                new("VerticalAlignment", "vertical-alignment"),
                new("DefaultImage", "default-image")
            });

            public override object CreateInstance() => new RemoteImage();

            /// <summary>
            /// Values go through the public setters, so each set attribute can trigger a Reload;
            /// when both url and local-image are set, LocalImage is applied last and a non-null
            /// texture clears the URL, so the local texture wins.
            /// </summary>
            public override void Deserialize(object obj)
            {
                base.Deserialize(obj);
                var elem = (RemoteImage) obj;
                if (ShouldWriteAttributeValue(Url_UxmlAttributeFlags))
                    elem.Url = Url;
                if (ShouldWriteAttributeValue(LocalImage_UxmlAttributeFlags))
                    elem.LocalImage = LocalImage;
                if (ShouldWriteAttributeValue(Blurred_UxmlAttributeFlags))
                    elem.Blurred = Blurred;
                if (ShouldWriteAttributeValue(HorizontalAlignment_UxmlAttributeFlags))
                    elem.HorizontalAlignment = HorizontalAlignment;
                if (ShouldWriteAttributeValue(VerticalAlignment_UxmlAttributeFlags))
                    elem.VerticalAlignment = VerticalAlignment;
                if (ShouldWriteAttributeValue(DefaultImage_UxmlAttributeFlags))
                    elem.DefaultImage = DefaultImage;
            }
        }

        public enum HorizontalAlign
        {
            Left,
            Center,
            Right
        }

        public enum VerticalAlign
        {
            Top,
            Middle,
            Bottom
        }

        public const string UssClassName = "remote-image";

        /// <summary>
        /// Fraction of the larger requested dimension used as the blur radius in GetServiceUrl.
        /// </summary>
        private const float DefaultRelativeBlurAmount = 0.2f;
        /// <summary>
        /// Blurred requests ask for a smaller image, e.g. a 200x100 element requests 60x30.
        /// </summary>
        private const float BlurredImageDownsampleRatio = 0.3f;

        private string rawUrl;
        /// <summary>
        /// Service URL of the current request; null means nothing has been requested since the last
        /// Reload, and MediaCache refresh events are matched against it.
        /// </summary>
        private string imageServiceUrl;
        /// <summary>
        /// Content size captured when the service URL was built; GetServiceUrl reads it, so it must
        /// be set first.
        /// </summary>
        private Vector2 lastSize = Vector2.zero;
        private Texture2D localImage;
        private bool blurred;
        private HorizontalAlign horizontalAlignment = HorizontalAlign.Center;
        private VerticalAlign verticalAlignment = VerticalAlign.Middle;

        private Texture2D defaultImage;
        /// <summary>
        /// loadedImage and loadedVector are owned here and destroyed on replace or detach;
        /// localImage and defaultImage are never destroyed by this class.
        /// </summary>
        private Texture2D loadedImage;
        private VectorImage loadedVector;

        /// <summary>
        /// Read only while the service URL is built, so a change takes effect on the next Reload.
        /// </summary>
        public float RelativeBlurAmount { get; set; } = DefaultRelativeBlurAmount;
        /// <summary>
        /// Raised after a downloaded texture or vector is applied; local and default images never
        /// raise it.
        /// </summary>
        public event Action ImageLoaded;
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// True only while nothing remote has loaded and no local texture overrides the default.
        /// </summary>
        private bool ShowDefault => defaultImage != null && localImage == null && !IsLoaded;

        [Header("Remote image properties")]
        [UxmlAttribute]
        public string Url
        {
            get => rawUrl;
            set
            {
                if (rawUrl == value)
                    return;
                rawUrl = value;
                // A null URL keeps any local texture; any non-null URL, even an empty one, clears
                // it, and Reload then shows the default image.
                if (value != null)
                    localImage = null;
                Reload();
            }
        }

        [Tooltip("Use local texture as an alternative way to remote image, default behavior works the same")]
        [UxmlAttribute]
        public Texture2D LocalImage {
            get => localImage;
            set
            {
                if (localImage == value)
                    return;
                localImage = value;
                // Setting a non-null texture drops the URL, so a later refresh for the old request
                // is ignored because Reload clears imageServiceUrl.
                if (value != null)
                    rawUrl = null;
                Reload();
            }
        }

        [UxmlAttribute, Tooltip("Blurs the image, doesn't work for the default/local image")]
        public bool Blurred
        {
            get => blurred;
            set
            {
                if (blurred == value)
                    return;
                blurred = value;
                // Blur changes both the requested size and the service parameters, so the request
                // is rebuilt.
                Reload();
            }
        }

        [UxmlAttribute]
        public HorizontalAlign HorizontalAlignment
        {
            get => horizontalAlignment;
            set
            {
                if (horizontalAlignment == value)
                    return;
                horizontalAlignment = value;
                Reload();
            }
        }

        [UxmlAttribute]
        public VerticalAlign VerticalAlignment
        {
            get => verticalAlignment;
            set
            {
                if (verticalAlignment == value)
                    return;
                verticalAlignment = value;
                Reload();
            }
        }

        [UxmlAttribute, Tooltip("Default image will be shown when the URL is null/loading and no local image")]
        public Texture2D DefaultImage {
            get => defaultImage;
            set
            {
                if (defaultImage != value)
                {
                    defaultImage = value;
                }

                // Unlike the other setters this does not reload; it only swaps the shown texture
                // while the default is the visible one.
                if (ShowDefault)
                    image = defaultImage;
            }
        }

        public RemoteImage()
        {
            AddToClassList(UssClassName);
            // The non-forced call starts a request only when none exists yet, such as when Reload
            // ran before layout gave a usable size; once imageServiceUrl is set, later resizes
            // keep the existing request.
            RegisterCallback<GeometryChangedEvent>(_ =>
            {
                ReloadRemoteImage();
            });
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
            // With scale-and-crop, FitIn receives false, so the service is asked for a cropped
            // fill that the alignment settings anchor.
            scaleMode = ScaleMode.ScaleAndCrop;
        }

        /// <summary>
        /// Sets both sources with a single Reload; a non-empty url wins over a texture, e.g.
        /// ("a.png", tex) stores only the URL, while an empty url with a null texture clears both
        /// so the default shows.
        /// </summary>
        public void SetImageSource(string url = null, Texture2D localImage = null)
        {
            if (this.localImage == localImage && rawUrl == url)
                return;
            if (string.IsNullOrEmpty(url) && localImage == null)
            {
                this.localImage = null;
                rawUrl = null;
            }
            else if (!string.IsNullOrEmpty(url))
            {
                this.localImage = null;
                rawUrl = url;
            }
            else if (localImage != null)
            {
                rawUrl = null;
                this.localImage = localImage;
            }
            Reload();
        }

        public void ResetToDefault()
        {
            SetImageSource(null, null);
        }

        private void OnDetachFromPanel(DetachFromPanelEvent _)
        {
            MediaCache.ItemRefreshed -= MediaCache_ItemRefreshed;
            // IsLoaded and the owned textures are reset, so the next attach reloads from scratch.
            IsLoaded = false;
            image = null;
            if (loadedImage != null)
            {
                UnityEngine.Object.Destroy(loadedImage);
                loadedImage = null;
            }

            if (loadedVector != null)
            {
                UnityEngine.Object.Destroy(loadedVector);
                loadedVector = null;
            }
        }

        private void OnAttachToPanel(AttachToPanelEvent _)
        {
            MediaCache.ItemRefreshed += MediaCache_ItemRefreshed;
            // Detach cleared the shown image, so attaching must request it again.
            Reload();
        }

        /// <summary>
        /// Wait for the image to load
        /// </summary>
        /// <param name="ct">cancellation</param>
        /// <returns>true if image was loaded, false if timeout/cancel occured</returns>
        public async Task<bool> WaitForLoad(CancellationToken ct)
        {
            // Returns true at once when there is no remote URL, which includes local-texture mode,
            // or when the image has already loaded.
            if (string.IsNullOrEmpty(rawUrl) || IsLoaded)
                return true;
            var tcs = new TaskCompletionSource<bool>();
            ImageLoaded += OnLoaded;
            // Cancellation completes the task with false instead of throwing; the registration is
            // disposed when the method exits.
            using var reg = ct.Register(OnCanceled);
            try
            {
                return await tcs.Task;
            }
            finally
            {
                // Unsubscribing on every exit path stops handlers from piling up on ImageLoaded
                // across calls.
                ImageLoaded -= OnLoaded;
            }

            void OnLoaded() => tcs.TrySetResult(true);
            void OnCanceled() => tcs.TrySetResult(false);
        }

        /// <summary>
        /// Resets the display to the default and clears request state before choosing a source; a
        /// local texture returns early, so no remote request is made.
        /// </summary>
        private void Reload()
        {
            var defaultImg = defaultImage;
            vectorImage = null;
            image = defaultImg;
            imageServiceUrl = null;
            IsLoaded = false;
            //set local image has priority
            if (localImage != null)
            {
                image = localImage;
                return;
            }
            if (!string.IsNullOrEmpty(rawUrl))
                ReloadRemoteImage(true);
        }

        private void ReloadRemoteImage(bool force = false)
        {
            if (string.IsNullOrEmpty(rawUrl))
                return;
            // Without a ready cache nothing is requested; a later geometry change or Reload tries
            // again.
            if (!MediaCache.Ready)
                return;
            var size = contentRect.size;
            // Zero, NaN, infinite or sub-pixel sizes, as before first layout, skip the request;
            // GeometryChangedEvent retries once the size is usable.
            if (!float.IsNormal(size.x) || !float.IsNormal(size.y) || size.x < 1f || size.y < 1f)
                return;
            if (!force && !string.IsNullOrEmpty(imageServiceUrl))
                return;
            lastSize = size;
            imageServiceUrl = GetServiceUrl(rawUrl);

            DownloadImage();
        }

        private string GetServiceUrl(string rawUrl)
        {
            if (string.IsNullOrEmpty(rawUrl))
                return null;
            // SVGs are requested as-is, without resize, alignment or blur parameters.
            if (rawUrl.EndsWith(".svg", StringComparison.InvariantCultureIgnoreCase))
                return rawUrl;
            var size = blurred ? lastSize * BlurredImageDownsampleRatio : lastSize;
            // Example: a 200x100 unblurred element requests Resize(200, 100), no fit-in under the
            // default scale mode, centered; Top and Bottom map to the builder's Up and Down.
            var imageUrl = ImagesUrlBuilder.BuildImage(rawUrl)
                .Resize(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.y))
                .FitIn(scaleMode == ScaleMode.ScaleToFit)
                .HorizontalAlign(HorizontalAlignment switch
                {
                    HorizontalAlign.Left => Imagor.ImagorBuilder.ImageHorizontalAlign.Left,
                    HorizontalAlign.Right => Imagor.ImagorBuilder.ImageHorizontalAlign.Right,
                    _ => Imagor.ImagorBuilder.ImageHorizontalAlign.Center
                })
                .VerticalAlign(VerticalAlignment switch
                {
                    VerticalAlign.Top => Imagor.ImagorBuilder.ImageVerticalAlign.Up,
                    VerticalAlign.Bottom => Imagor.ImagorBuilder.ImageVerticalAlign.Down,
                    _ => Imagor.ImagorBuilder.ImageVerticalAlign.Middle
                });
            // The radius scales with the requested size: 60x30 with the default 0.2 gives round(60
            // * 0.2) = 12.
            if (blurred)
                imageUrl = imageUrl.Blur(Mathf.RoundToInt(Mathf.Max(size.x, size.y) * RelativeBlurAmount));
            return imageUrl.ToFullUrl();
        }

        private void DownloadImage()
        {
            // A null or empty result is ignored by LoadUrlData; the bytes can still arrive through
            // MediaCache_ItemRefreshed for the same service URL.
            var data = MediaCache.Get(imageServiceUrl);
            LoadUrlData(data);
        }

        private void LoadUrlData(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;
            // The format is chosen from the raw URL's extension, matching the .svg check in
            // GetServiceUrl.
            if (rawUrl.EndsWith(".svg", StringComparison.InvariantCultureIgnoreCase))
            {
                var vector = ParseVector(data);
                if (vector != null)
                    SetVector(vector);
                return;
            }
            var tex = global::PeldaRia.Utils.UIUtils.CreateTexture(data, false);
            // A null texture leaves the current image in place.
            if (tex != null)
                SetTexture(tex);
        }

        private void SetTexture(Texture2D texture)
        {
            // Destroys only the previously owned texture, not the same one set again.
            if (loadedImage != null && loadedImage != texture)
                UnityEngine.Object.Destroy(loadedImage);
            loadedImage = texture;
            IsLoaded = true;
            image = texture;
            // IsLoaded is set before the event so WaitForLoad callers and ShowDefault see the
            // loaded state.
            ImageLoaded?.Invoke();
        }

        private void SetVector(VectorImage vector)
        {
            if (loadedVector != null && loadedVector != vector)
                UnityEngine.Object.Destroy(loadedVector);
            loadedVector = vector;
            IsLoaded = true;
            vectorImage = vector;
            ImageLoaded?.Invoke();
        }

        private void MediaCache_ItemRefreshed(object sender, MediaCacheEventArgs e)
        {
            // Refreshes for other requests, or arriving while detached, are ignored.
            if (e.Url != imageServiceUrl || panel == null)
                return;
            LoadUrlData(e.Data);
        }

        //https://docs.unity3d.com/Packages/com.unity.vectorgraphics@2.0/manual/SVGImporter.html
        private VectorImage ParseVector(byte[] data)
        {
            using var memoryStream = new MemoryStream(data);
            using var streamReader = new StreamReader(memoryStream);
            // PreserveViewport keeps the SVG's declared viewport in SceneViewport, which
            // FixSvgCanvasFraming reads to size its frame.
            var sceneInfo = SVGParser.ImportSVG(streamReader, ViewportOptions.PreserveViewport);
            FixSvgCanvasFraming(sceneInfo);
            return VectorUtils.BuildVectorImage(sceneInfo);
        }

        /*
         * When Unity tries to render an SVG image, the provided render area may differ from the image’s natural aspect ratio,
         * triggering scaling or stretching. To maintain the image’s original integrity, one strategy is to populate the areas
         * beyond the typical SVG view with a transparent layer.
         */
        private void FixSvgCanvasFraming(SVGParser.SceneInfo svgScene)
        {
            // The root node may have no shape list yet.
            svgScene.Scene.Root.Shapes ??= new();
            var viewport = svgScene.SceneViewport;
            var size = viewport.size;
            //alpha = 0.01 is required to avoid LOD's optimization stripping this shape
            svgScene.Scene.Root.Shapes.Add(new Shape
            {
                Contours = new[]
                {
                    new BezierContour
                    {
                        // Each segment's control points sit on its own edge, so every side is
                        // straight, and the closed contour returns to the first P0; a 24x16
                        // viewport gives the rectangle (0,0)-(24,16).
                        Segments = new[]
                        {
                            new BezierPathSegment { P0 = new Vector2(0, 0), P1 = new Vector2(0, 0), P2 = new Vector2(size.x, 0) },
                            new BezierPathSegment { P0 = new Vector2(size.x, 0), P1 = new Vector2(size.x, 0), P2 = new Vector2(size.x, size.y) },
                            new BezierPathSegment { P0 = new Vector2(size.x, size.y), P1 = new Vector2(size.x, size.y), P2 = new Vector2(0, size.y) },
                            new BezierPathSegment { P0 = new Vector2(0, size.y), P1 = new Vector2(0, size.y), P2 = new Vector2(0, 0) }
                        },
                        Closed = true
                    }
                },
                Fill = new SolidFill { Color = new Color(0, 0, 0, 0.01f) }
            });
        }
    }
}
