/*
 * Base for single-item detail views that show a fixed-size raw image strip and size themselves
 * around it. Initialize creates the image with an empty 1704x168 RGBA32 texture that has mipmaps.
 * LayoutChildren stretches the image across the horizontal space at the left margin and sets the
 * view's height to 168 plus a 48 bottom margin, 216 in all. When the image is missing or inactive,
 * the height is left as it was.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;
using TextureFormat = UnityEngine.TextureFormat;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage
{
    public abstract class DetailProfileView<TContainer> : SingleDataContainerView<TContainer> where TContainer : IDataContentContainer<IContentData>
    {
        private const int GraphWidth = 1704;
        private const int GraphHeight = 168;
        private const float BottomMargin = 48;
        
        protected UIRawImageView routeProfile;
        
        protected override void Initialize()
        {
            base.Initialize();
            routeProfile = CreateProfileView(nameof(routeProfile));
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (routeProfile == null || !routeProfile.Active)
            {
                return;
            }

            routeProfile.Width = HorizontalSpace;
            routeProfile.Height = GraphHeight;
            routeProfile.Left = LeftMargin;
            routeProfile.Top = 0;
            Height = routeProfile.Height + BottomMargin;
        }

        private UIRawImageView CreateProfileView(string goName)
        {
            var profile = UIRect.Create<UIRawImageView>(transform, goName);
            profile.RawImage.Texture = new Texture2D(GraphWidth, GraphHeight, TextureFormat.RGBA32, true);
            profile.Height = GraphHeight;
            return profile;
        }
    }
}
