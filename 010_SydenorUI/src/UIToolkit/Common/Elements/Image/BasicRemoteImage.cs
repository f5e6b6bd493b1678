/*
 * Shows an image fetched by URL as this UI Toolkit element's background, reading the bytes from
 * MediaCache and turning them into a texture. Setting Url, ScaleMode or DefaultImage, attaching to
 * a panel and geometry changes all lead to LayoutImage. LayoutImage starts a fetch if none is
 * pending, then for the dynamic modes sizes the element to the texture's aspect ratio. The loading
 * and IsLoaded flags decide whether a fetch is tried. Detaching clears both flags, destroys the
 * owned texture and unsubscribes from cache refreshes, so reattaching fetches again.
 */
namespace Sydenor.UI.UIToolkit.Common.Elements.Image
{
    using System;
    using global::PeldaRia.Utils;
    using Sydenor.Backend.Http;
    using UnityEngine;
    using UnityEngine.UIElements;

    [UxmlElement("BasicRemoteImage")]
    public partial class BasicRemoteImage : VisualElement
    {
        /// <summary>
        /// DynamicHeight and DynamicWidth stretch the background, and LayoutImage derives one side
        /// of the element from the other using the texture's aspect ratio.
        /// </summary>
        public enum ScalingMode
        {
            Stretch,
            Fill,
            Fit,
            DynamicHeight,
            DynamicWidth
        }

        public event System.Action ImageLoaded;

        public const string UssClassName = "basic-remote-image";
        protected string url;
        protected ScalingMode scaleMode;
        protected Texture2D defaultImage;

        /// <summary>
        /// Texture built from downloaded bytes and owned by this element, which destroys it when it
        /// is replaced or on detach; defaultImage is never destroyed here.
        /// </summary>
        protected Texture2D loadedImage;

        /// <summary>
        /// Set once a fetch begins, so LayoutImage and OnAttachToPanel don't start another; only
        /// ReloadUrl and detaching clear it.
        /// </summary>
        protected bool loading;

        public bool IsLoaded { get; private set; }
        protected virtual bool HasDefaultImage => this.defaultImage != null;

        #region UXML attributes

        [UxmlAttribute("url")]
        [Header("Basic remote image properties")]
        public string Url
        {
            get => this.url;
            set
            {
                // Returning early on an equal value keeps the shown image and avoids a refetch; a
                // null or empty url leaves only the default image or no background.
                if (this.url == value) return;

                this.url = value;
                this.ReloadUrl();
                this.LayoutImage();
            }
        }

        [UxmlAttribute("scale-mode")]
        public ScalingMode ScaleMode
        {
            get => this.scaleMode;
            set
            {
                if (this.scaleMode == value) return;

                this.scaleMode = value;
                
                this.style.backgroundSize = value switch
                {
                    ScalingMode.Stretch => BackgroundPropertyHelper.ConvertScaleModeToBackgroundSize(UnityEngine.ScaleMode.StretchToFill),
                    ScalingMode.Fill => BackgroundPropertyHelper.ConvertScaleModeToBackgroundSize(UnityEngine.ScaleMode.ScaleAndCrop),
                    ScalingMode.Fit => BackgroundPropertyHelper.ConvertScaleModeToBackgroundSize(UnityEngine.ScaleMode.ScaleToFit),
                    ScalingMode.DynamicHeight => BackgroundPropertyHelper.ConvertScaleModeToBackgroundSize(UnityEngine.ScaleMode.StretchToFill),
                    ScalingMode.DynamicWidth => BackgroundPropertyHelper.ConvertScaleModeToBackgroundSize(UnityEngine.ScaleMode.StretchToFill),
                    _ => BackgroundPropertyHelper.ConvertScaleModeToBackgroundSize(UnityEngine.ScaleMode.StretchToFill)
                };

                // Clearing the inline height or width hands that size back to the stylesheet,
                // while the active dynamic mode keeps the size it computed.
                if (value != ScalingMode.DynamicHeight)
                    this.style.height = StyleKeyword.Null;

                if (value != ScalingMode.DynamicWidth)
                    this.style.width = StyleKeyword.Null;

                this.LayoutImage();
            }
        }

        [UxmlAttribute("default-image")]
        [Tooltip("Default image will be shown when the URL is loading")]
        public Texture2D DefaultImage
        {
            get => this.defaultImage;
            set
            {
                if (this.defaultImage == value) return;

                this.defaultImage = value;
                
                // The default replaces the background only while no downloaded texture is shown.
                if (!this.IsLoaded && this.HasDefaultImage) this.style.backgroundImage = this.defaultImage;
                
                this.LayoutImage();
            }
        }

        #endregion

        public BasicRemoteImage()
        {
            AddToClassList(UssClassName);

            // LayoutImage writes a size only when it differs by more than half a pixel, so the
            // GeometryChangedEvent its own write triggers settles instead of looping.
            this.RegisterCallback<GeometryChangedEvent>(_ => this.LayoutImage());
            
            this.RegisterCallback<DetachFromPanelEvent>(this.OnDetachFromPanel);
            this.RegisterCallback<AttachToPanelEvent>(this.OnAttachToPanel);
        }

        /// <summary>
        /// Resets the image used by this widget. After the call,
        /// the currently displayed image is cleared.
        /// </summary>
        /// <remarks>
        /// Setting the Url property to null or empty also resets the image. Example:
        /// widget.Url = null;
        /// </remarks>
        public void ResetImage()
        {
            this.Url = null;
        }

        #region Events

        private void OnDetachFromPanel(DetachFromPanelEvent a)
        {
            // The static event holds a delegate to this element, so detaching must remove it to
            // stop refresh callbacks and keep the element from being held.
            MediaCache.ItemRefreshed -= this.MediaCache_ItemRefreshed;
            
            this.IsLoaded = false;
            this.loading = false;
            this.style.backgroundImage = StyleKeyword.None;

            if (this.loadedImage != null)
            {
                UnityEngine.Object.Destroy(this.loadedImage);
                this.loadedImage = null;
            }
        }

        private void OnAttachToPanel(AttachToPanelEvent a)
        {
            MediaCache.ItemRefreshed += this.MediaCache_ItemRefreshed;

            // After detach cleared the texture, a URL is fetched again; without a URL, the default
            // image is shown.
            if (!string.IsNullOrEmpty(this.url) && !this.loading && !this.IsLoaded)
            {
                this.ReloadUrl();
            }
            
            else if (!this.IsLoaded && this.HasDefaultImage)
                this.style.backgroundImage = this.defaultImage;
            
            this.LayoutImage();
        }

        protected void ReloadUrl()
        {
            if (this.HasDefaultImage)
                this.style.backgroundImage = this.defaultImage;
            else
                this.style.backgroundImage = StyleKeyword.None;
            
            this.IsLoaded = false;
            this.loading = false;

            if (!string.IsNullOrEmpty(this.url)) this.DownloadImage();
        }

        private void LayoutImage()
        {
            // Retries a fetch that was skipped earlier, for example while MediaCache wasn't ready.
            // A true result means SetTexture has already run LayoutImage, so returning avoids
            // laying out twice.
            if (!this.IsLoaded && !this.loading && !string.IsNullOrEmpty(this.url))
            {
                if (this.DownloadImage()) return;
            }

            var texture = this.resolvedStyle.backgroundImage.texture
                          ?? this.resolvedStyle.backgroundImage.sprite?.texture;

            if (texture == null) return;

            var size = new Vector2(this.resolvedStyle.width, this.resolvedStyle.height);

            if (this.scaleMode == ScalingMode.DynamicHeight)
            {
                // Before the first layout the width can be NaN or zero. Example: a width of 300
                // and an 800x400 texture give a height of 300 * 400 / 800 = 150.
                if (!float.IsNormal(size.x) || size.x < 1.0f) return;

                var height = size.x * texture.height / texture.width;

                if (Mathf.Abs(height - this.resolvedStyle.height) > 0.5f)
                {
                    this.style.height = height;
                }
            }
            else if (this.scaleMode == ScalingMode.DynamicWidth)
            {
                if (!float.IsNormal(size.y) || size.y < 1.0f) return;

                // Example: a height of 100 and an 800x400 texture give a width of 100 * 800 / 400
                // = 200.
                var width = size.y * texture.width / texture.height;

                if (Mathf.Abs(width - this.resolvedStyle.width) > 0.5f)
                {
                    this.style.width = width;
                }
            }
        }

        protected virtual bool DownloadImage()
        {
            // Leaving loading false here lets a later LayoutImage, such as one from a geometry
            // change, retry once the cache is ready.
            if (!MediaCache.Ready)
            {
                return false;
            }
            
            this.loading = true;

            // The bytes come back synchronously and go straight to LoadUrlData.
            byte[] data = MediaCache.Get(this.url);

            return this.LoadUrlData(data);
        }

        private bool LoadUrlData(byte[] data)
        {
            // When no texture can be made, the current background, such as the default image,
            // stays in place and false is returned.
            var texture = UIUtils.CreateTexture(data, false);

            if (texture == null)
            {
                return false;
            }

            this.SetTexture(texture);

            return true;
        }

        protected virtual void SetTexture(Texture2D texture)
        {
            // The previous owned texture is destroyed unless the same object is being set again.
            if (this.loadedImage != null && this.loadedImage != texture)
                UnityEngine.Object.Destroy(this.loadedImage);
            this.loadedImage = texture;
            this.style.backgroundImage = texture;
            this.IsLoaded = true;
            
            // Subscribers run before the aspect-ratio layout is applied.
            this.ImageLoaded?.Invoke();
            
            this.LayoutImage();
        }

        private void MediaCache_ItemRefreshed(object sender, MediaCacheEventArgs e)
        {
            if (e.Url != this.url) return;
            // Refreshes are handled only for the current URL and only while attached, since the
            // loaded texture is destroyed on detach.
            if (this.panel == null) return;

            this.LoadUrlData(e.Data);
        }

        #endregion
    }
}
