/*
 * Composite container that copies the floating background URL from its metadata at construction;
 * without metadata the URL stays null, and later metadata changes are not reflected.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.ContentProvider.Container
{
    public class SwimLaneContainer : BaseCompositeContentContainer
    {
        public SwimLaneContainer(IAddressable address, List<IContentContainer> containers = null, bool preload = false, bool canLoadMore = false, ContentContainerMetaData metaData = null) : base(address, containers, metaData, preload, canLoadMore)
        {
            FloatingBackgroundUrl = metaData?.FloatingBackgroundUrl;
        }

        public string FloatingBackgroundUrl { get; }
    }
}
