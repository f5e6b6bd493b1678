/*
 * Top-level composite for a whole page; it never preloads or loads more, and missing metadata
 * falls back to the default.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.ContentProvider.Container
{
    public class PageCompositeContentContainer : BaseCompositeContentContainer
    {
        public PageCompositeContentContainer(IAddressable address, List<IContentContainer> containers, ContentContainerMetaData metaData = null) : base(address, containers, metaData, false, false)
        {
        }
    }
}
