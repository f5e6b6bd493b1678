/*
 * Container metadata for a collection, combining the shared container metadata with collection
 * fields copied from a separate contract. Sort options come from the container metadata rather
 * than the collection contract, and are null when absent. Only TotalCount is settable, so it can
 * change after construction. IsExternal is true whenever ExternalProviderSlug is non-null, even if
 * it is empty.
 */
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.ContentProvider.Model
{
    public sealed class CollectionMetaData : Container.ContentContainerMetaData
    {
        public CollectionMetaData(CompositeContainerMetaData metadata, CompositeCollectionMetaData collectionMetaData)
            : base(metadata)
        {
            Slug = collectionMetaData.Slug;
            TotalCount = collectionMetaData.TotalCount;
            IsEditable = collectionMetaData.IsEditable;
            IsPlaylist = collectionMetaData.IsPlaylist;
            ExternalProviderSlug = collectionMetaData.ExternalProviderSlug;

            SortOptions = metadata.SortOptions != null ? new SortSettingsOptions(metadata.SortOptions) : null;
        }


        public string Slug { get; }
        public int TotalCount { get; set; }
        public bool IsEditable { get; }
        public bool IsExternal => ExternalProviderSlug != null;
        public bool IsPlaylist { get; }
        public string ExternalProviderSlug { get; }
        public SortSettingsOptions SortOptions { get; }
    }
}
