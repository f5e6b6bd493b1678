/*
 * Builds a search filter button for one author, with slug "author-" plus the user id, the username
 * as both name and text, and a round remote profile image over the icon. If the profile manager
 * returns no profile for the id, the button shows "..." and fetches the profile asynchronously off
 * the main thread. It fills itself in back on the main thread, but only if the button is still
 * attached to a panel. The second constructor takes a profile directly and skips the lookup.
 */
using System.Threading.Tasks;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class AuthorFilterButton : SearchFilterButton
    {
        /// <summary>
        /// Shared 1x1 transparent texture, created on first use by SetImage and then reused by
        /// every instance as the icon background behind the remote image.
        /// </summary>
        private static Texture2D texturePlaceholder = null;

        private static readonly Texture2D PlaceholderImageTexture = Resources.Load<Texture2D>("Images/avatar-placeholder");

        public AuthorFilterButton(string userUid, IUserProfileManager userProfileManager)
        {
            Slug = "author-" + userUid;

            var userData = userProfileManager.GetByUid(userUid);
            if (userData != null)
            {
                Set(userData);
            }
            else
            {
                SafeAsyncCallExtension.AsyncCall(SetAsync(userUid, userProfileManager));
            }
        }

        public AuthorFilterButton(IPublicUserProfile user)
        {
            Slug = "author-" + user.FirebaseUid;

            Set(user);
        }

        private void Set(IPublicUserProfile userData)
        {
            Name = userData.Username;
            Text = userData.Username;

            SetImage(userData.ProfileImageUrl);
        }

        private async Task SetAsync(string userUid, IUserProfileManager userProfileManager)
        {
            Text = "...";

            // The lookup runs on a background thread. The code returns to the main thread before
            // Set runs, because Set writes element text and styles.
            await Awaitable.BackgroundThreadAsync();
            var userData = await userProfileManager.GetByUidAsync(userUid);
            await Awaitable.MainThreadAsync();

            // A null panel means the button was detached while the profile loaded, so it stays
            // showing "...".
            if (userData == null || ButtonElement.panel == null) return;

            Set(userData);
        }

        private void SetImage(string url)
        {
            if (texturePlaceholder == null)
            {
                texturePlaceholder = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                texturePlaceholder.SetPixel(0, 0, Color.clear);
                texturePlaceholder.Apply(updateMipmaps: false, makeNoLongerReadable: true);
            }

            icon.SetDisplay(true);
            icon.style.backgroundImage = new StyleBackground(texturePlaceholder);

            // Absolute offsets make the image overhang the icon by 5 at top and bottom and by 10
            // on the left. The 50% radius on every corner rounds it into a circle or ellipse. The
            // avatar placeholder is its default until the URL loads.
            var image = new RemoteImage();
            image.style.position = Position.Absolute;
            image.style.top = -5;
            image.style.left = -10;
            image.style.right = 0;
            image.style.bottom = -5;

            image.style.borderBottomLeftRadius = new Length(50f, LengthUnit.Percent);
            image.style.borderBottomRightRadius = new Length(50f, LengthUnit.Percent);
            image.style.borderTopLeftRadius = new Length(50f, LengthUnit.Percent);
            image.style.borderTopRightRadius = new Length(50f, LengthUnit.Percent);

            image.DefaultImage = PlaceholderImageTexture;
            image.Url = url;
            icon.Add(image);
        }
    }
}
