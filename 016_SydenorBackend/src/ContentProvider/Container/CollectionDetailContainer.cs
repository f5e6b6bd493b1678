/*
 * Composite container addressed as the parent address plus the metadata slug; load-more stays on
 * only if requested and at least 48 children are given, so 30 children turn it off.
 */
using System.Collections.Generic;
using Sydenor.Backend.ContentProvider.Model;
using PeldaRia.Utils;

namespace Sydenor.Backend.ContentProvider.Container
{
    public class CollectionDetailContainer : BaseCompositeContentContainer
    {
        public CollectionMetaData CollectionMetaData => MetaData as CollectionMetaData;

        public CollectionDetailContainer(IAddressable parentAddress, List<IContentContainer> containers, CollectionMetaData metaData, bool preload, bool canLoadMore)
            : base(parentAddress.WithComponent(metaData.Slug), containers, metaData, preload, canLoadMore && containers != null && containers.Count >= 48)
        {
        }
    }
}
