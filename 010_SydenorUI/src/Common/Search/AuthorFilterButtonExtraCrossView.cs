/*
 * Shows a search filter chip for one user. The label is the username, the filter tag is the
 * FirebaseUid, and a round 48-pixel avatar drawn over the base image starts as a shared
 * placeholder. When the profile has an image URL, Set subscribes to MediaCache.ItemRefreshed and
 * hands the bytes from MediaCache.Get to DisplayImage. The first bytes that decode to a texture
 * replace the placeholder and end the subscription, and OnDestroy removes the subscription if no
 * image ever decoded.
 */
using Sydenor.Backend.Http;
using Sydenor.Backend.User.Model;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Common.Search
{
    public class AuthorFilterButtonExtraCrossView : FilterButtonExtraCrossView
    {
        /// <summary>
        /// Loaded on the first Initialize of any instance and then shared by all of them.
        /// </summary>
        private static Sprite userSpritePlaceholder;
        
        private UIRawImageView avatarImage;
        public IPublicUserProfile Author { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            
            if (userSpritePlaceholder == null)
            {
                userSpritePlaceholder = Resources.Load<Sprite>("Images/avatar-placeholder");
            }

            Image.Sprite = userSpritePlaceholder;
            // The base image keeps the placeholder sprite but is fully transparent, so only the
            // avatar drawn over it is seen.
            Image.Alpha = 0;
            
            avatarImage = Create<UIRawImageView>(transform, "avatarImage");
            avatarImage.Size = new Vector2(48, 48);
            // A radius of half the 48-pixel size makes the avatar a circle.
            avatarImage.SetCornerRadius(24);
            avatarImage.Texture = userSpritePlaceholder.texture;
            avatarImage.MaskChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            avatarImage.CenterY = image.CenterY;
            avatarImage.CenterX = image.CenterX - 8;
        }

        public void Set(IPublicUserProfile author)
        {
            Set(author.Username, userSpritePlaceholder, author.FirebaseUid);
            // Resetting to the placeholder first means a reused view does not keep the previous
            // author's picture when the new author has no URL or before the new one decodes.
            avatarImage.Texture = userSpritePlaceholder.texture;

            // Author must be set before subscribing, because the refresh handler compares incoming
            // URLs with Author.ProfileImageUrl.
            Author = author;

            if (string.IsNullOrEmpty(author.ProfileImageUrl))
            {
                return;
            }

            // Listen to MediaCache ItemRefreshed just once while fetching for user profile image,
            // When image will be fetched from network and cached, while view exists, it will update itself 
            MediaCache.ItemRefreshed += MediaCache_ItemRefreshed;
            DisplayImage(MediaCache.Get(author.ProfileImageUrl));
        }

        private void MediaCache_ItemRefreshed(object sender, MediaCacheEventArgs e)
        {
            // Refreshes for any other URL are ignored, including an earlier author's after Set was
            // called again.
            if (e.Url != Author.ProfileImageUrl)
            {
                return;
            }

            DisplayImage(e.Data);
        }

        private void DisplayImage(byte[] data)
        {
            var texture = global::PeldaRia.Utils.UIUtils.CreateTexture(data, false);
            // On null the subscription stays, so a later refresh for this URL can still supply
            // bytes that decode.
            if (texture == null)
            {
                return;
            }

            // Remove our callback registration, when we load the image for the first time, 
            // following data refreshes need not be displayed
            MediaCache.ItemRefreshed -= MediaCache_ItemRefreshed;

            avatarImage.Texture = texture;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MediaCache.ItemRefreshed -= MediaCache_ItemRefreshed;
        }
    }
}
