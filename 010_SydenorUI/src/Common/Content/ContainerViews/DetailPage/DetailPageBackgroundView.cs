/*
 * Shows the detail page's header image inside a mask. The image is either fetched by address
 * through a cached image view or loaded from bundled resources, and a placeholder shows until a
 * fetched image arrives. Initialize builds the one image child and uses a mask and a placeholder
 * texture shared by every instance. Set swaps the image source. LayoutChildren then sizes the
 * image to the texture's aspect ratio and pins it to the top right corner.
 */
using System;
using Sydenor.Backend.ContentProvider.Model;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage
{
    public class DetailPageBackgroundView : ContainerView
    {
        private const string MaskPath = "Images/Design3/RouteDetail/Mask/detail_mask";
        private const string PlaceholderImagePath = "Images/Design3/RouteDetail/image-route-placeholder";
        private const float DefaultBackgroundHeight = 880;

        /// <summary>
        /// Loaded on the first Initialize and shared by every instance, since static fields outlive
        /// each view.
        /// </summary>
        private static Texture2D mask;
        private static Texture2D placeholder;
        protected UIMaskedCachedRawImageView backgroundImage;

        protected override void Initialize()
        {
            base.Initialize();
            
            if (mask == null)
            {
                mask = Resources.Load<Texture2D>(MaskPath);
            }

            if (placeholder == null)
            {
                placeholder =  Resources.Load<Texture2D>(PlaceholderImagePath);
            }
            
            MaskChildren = false;
            backgroundImage = UIRect.Create<UIMaskedCachedRawImageView>(transform, nameof(backgroundImage));
            backgroundImage.MaskTexture = mask;
            backgroundImage.DefaultTexture = placeholder;
            backgroundImage.Blurred = true;
            Height = DefaultBackgroundHeight;
        }
        
        /// <summary>
        /// Null input is ignored, so the current image stays. For dynamic backgrounds the
        /// placeholder and blur flag are reset first and the new Url is assigned last. Any other
        /// type is loaded synchronously from Resources by its path.
        /// </summary>
        public void Set(BackgroundImageViewModel background)
        {
            if (background == null)
            {
                return;
            }

            if (background.Type == BackgroundImageViewModel.BackgroundType.Dynamic)
            {
                backgroundImage.Url = null;
                backgroundImage.DefaultTexture = placeholder;
                backgroundImage.Blurred = background.Blurred;
                backgroundImage.Url = background.ResourcePath;
                return;
            }
            
            backgroundImage.SetTextureFromResource(Resources.Load<Texture2D>(background.ResourcePath));
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            LayoutBackgroundToAspectRatio();
        }

        /// <summary>
        /// Without a usable texture the image just fills the view. Otherwise it starts at the
        /// default height of 880 and keeps the texture's ratio, shrinking both sides when too wide.
        /// A 1920x1080 texture gives a width of 1564.4; in a view 1200 wide it scales by about
        /// 0.767 to 1200 by 675. The view's own Height does not cap the image.
        /// </summary>
        private void LayoutBackgroundToAspectRatio()
        {
            if (Height <= 0 || Width <= 0)
            {
                return;
            }

            if (backgroundImage.Texture == null || backgroundImage.Texture.width <= 0 || backgroundImage.Texture.height <= 0)
            {
                backgroundImage.Width = Width;
                backgroundImage.Height = Height;
                return;
            }
            
            var aspectHelper = (float) backgroundImage.Texture.width / backgroundImage.Texture.height;
            var height = DefaultBackgroundHeight;
            var width = height * aspectHelper;

            if (width > Width)
            {
                var scale = Width / width;
                width = Width;
                height = height * scale;
            }

            backgroundImage.Width = width;
            backgroundImage.Height = height;
            backgroundImage.Top = 0;
            backgroundImage.Right = Width;
        }
    }
}
