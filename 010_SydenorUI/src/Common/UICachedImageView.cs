/*
 * Shows a sprite fetched through MediaCache for a URL. The image is either the raw one or a copy
 * that the image service resizes to the view's pixel size. Changing Url or LoadRawImage drops the
 * cached service URL and reloads. The service URL needs a positive size, so a load requested
 * before layout waits for OnRectTransformDimensionsChange. Later MediaCache.ItemRefreshed events
 * for the same URL replace the sprite again. The texture made for each load is tracked by instance
 * ID, so it is destroyed when replaced through Sprite or when the view is destroyed, but only
 * while it is still the one shown.
 */
using System;
using Sydenor.Backend.Http;
using Sydenor.Backend.Sys.Images;
using Sydenor.Imagor;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Common
{
    public class UICachedImageView : UIImageView
    {
        public Action Loaded;

        private string rawUrl;

        private string imageServiceUrl;

        private int lastTextureInstanceID;

        private bool loadRawImage;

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
                // Clearing the cached service URL makes UpdateUrlAndReload build a new one from
                // the changed inputs.
                imageServiceUrl = null;

                UpdateUrlAndReload();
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

        public bool IsLoaded { get; private set; }

        public new Sprite Sprite
        {
            get => base.Sprite;
            set
            {
                DestroyTexture();
                base.Sprite = value;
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
                // With no size yet, imageServiceUrl stays null. OnRectTransformDimensionsChange
                // checks for that null to retry once the view has been laid out.
                if (Height <= 0.0f || Width <= 0.0f)
                {
                    return;
                }

                imageServiceUrl = GetServiceUrl(rawUrl);
            }

            ReloadUrl();
        }

        private string GetServiceUrl(string rawUrl)
        {
            if (string.IsNullOrEmpty(rawUrl))
            {
                return null;
            }

            return ImagesUrlBuilder.BuildImage(rawUrl)
                .Resize(Mathf.RoundToInt(Width), Mathf.RoundToInt(Height))
                .ToFullUrl();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            // Only a missing service URL triggers a reload, so later resizes keep the image
            // requested at the first known size.
            if (!loadRawImage && string.IsNullOrEmpty(imageServiceUrl))
            {
                UpdateUrlAndReload();
            }
        }

        private int TextureInstanceID => Sprite != null && Sprite.texture != null
                ? Sprite.texture.GetInstanceID()
                : 0;

        protected override void Initialize()
        {
            base.Initialize();

            IsLoaded = false;
            MediaCache.ItemRefreshed += MediaCache_ItemRefreshed;
        }

        protected override void OnDestroy()
        {
            MediaCache.ItemRefreshed -= MediaCache_ItemRefreshed;

            DestroyTexture();
            base.OnDestroy();
        }

        private void LoadUrlData(byte[] data)
        {
            Sprite urlSprite = global::PeldaRia.Utils.UIUtils.CreateSprite(data);
            // If the data cannot be turned into a sprite, the previous sprite stays and Loaded is
            // not raised.
            if (urlSprite == null)
            {
                return;
            }

            Sprite = urlSprite;

            // Recorded after the assignment so DestroyTexture can tell whether the texture shown
            // is still the one created here.
            lastTextureInstanceID = TextureInstanceID;

            // print warning for large textures to detect not filtered server content
            Texture2D texture = urlSprite.texture;
            // The limit is 1920 × 1080 = 2,073,600 pixels, so a 2000 × 1100 image (2,200,000
            // pixels) warns. Images from the service URL are never checked.
            if (loadRawImage
                && texture != null
                && rawUrl != null
                && texture.width * texture.height > 1920 * 1080)
            {
                log.Warn("Using suspiciously large ({TextureWidth} x {TextureHeight}) image.\nSource URL: {SourceUrl}",
                    texture.width, texture.height, rawUrl);
            }

            IsLoaded = true;
            Loaded?.Invoke();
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

        private void DestroyTexture()
        {
            if (lastTextureInstanceID == 0)
            {
                return;
            }

            // A texture that no longer matches the recorded ID is left alone, and the recorded ID
            // is kept.
            if (TextureInstanceID == lastTextureInstanceID)
            {
                if (Sprite != null && Sprite.texture != null)
                {
                    Destroy(Sprite.texture);
                }

                lastTextureInstanceID = 0;
            }
        }

        private void MediaCache_ItemRefreshed(object sender, MediaCacheEventArgs e)
        {
            var requestedUrl = loadRawImage ? rawUrl : imageServiceUrl;

            if (e.Url != requestedUrl)
            {
                return;
            }

            LoadUrlData(e.Data);
        }
    }
}
