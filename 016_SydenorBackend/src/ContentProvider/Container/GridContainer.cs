/*
 * Grid of child containers whose tile size is read once from the metadata at construction, or
 * Large when none is given; it hides the base class's live PresentationStyle.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.ContentProvider.Container
{
    public class GridContainer : BaseCompositeContentContainer
    {
        public TileSizeType PresentationStyle { get; }

        public GridContainer(IAddressable address, List<IContentContainer> containers = null, bool preload = false, bool canLoadMore = false, ContentContainerMetaData metaData = null)
            : base(address, containers, metaData, preload, canLoadMore)
        {
            PresentationStyle = metaData?.PresentationStyle ?? TileSizeType.Large;
        }
    }
}
