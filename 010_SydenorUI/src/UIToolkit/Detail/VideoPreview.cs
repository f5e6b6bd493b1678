/*
 * Shows a video thumbnail inside a clickable button on a detail page. The constructor finds the
 * button and its image and registers Set for container loads. Set stores the loaded view model and
 * points the image at its thumbnail URL.
 */
using System.Diagnostics.CodeAnalysis;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route.Model;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public partial class VideoPreview : DetailContainerScript
    {
        private readonly Button videoButton;
        private readonly RemoteImage videoImage;
        [SuppressMessage("ReSharper", "NotAccessedField.Local")]
        private VideoViewModel data;

        /// <summary>
        /// Binds the given container right away, after the root-only constructor has wired the
        /// elements and the load callback.
        /// </summary>
        public VideoPreview(VisualElement root, DetailPageDataVideoContainer<VideoViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public VideoPreview(VisualElement root) : base(root)
        {
            // Each container loaded later has its data passed to Set.
            RegisterContainerLoaded<DetailPageDataVideoContainer<VideoViewModel>>(Set);
            videoButton = root.AssertQ<Button>("VideoButton");
            videoImage = videoButton.AssertQ<RemoteImage>();
            videoButton.Clicked(OpenFullscreenVideo, analyticsName: "videopreviewbutton");
        }

        public void Set(DetailPageDataVideoContainer<VideoViewModel> container)
        {
            data = container.Data;
            videoImage.Url = data.ThumbnailUrl;
        }
    }
}
