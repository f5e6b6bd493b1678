/*
 * Creates composite and detail-page containers and converts remote metadata into client metadata.
 * The two collection creators check that the address belongs to the expected screen, then build a
 * CollectionDetailContainer, which extends the address with the slug and always preloads. The
 * detail-page creators give each container a fixed address component naming its role. That
 * component is added only when the address lacks it, so an address that already carries it is kept
 * unchanged. The conversion helpers map presentation styles one to one and turn null metadata into
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.ContentProvider.Container
{
    public static class ContentContainerFactory
    {
        /// <summary>
        /// Bare screen addresses that IsOfScreen compares incoming addresses against.
        /// </summary>
        private static readonly BasicScreenAddress AnySwimLaneDetailAddress = new BasicScreenAddress(ScreenType.SwimLaneDetailScreen);
        private static readonly BasicScreenAddress AnyCollectionDetailAddress = new BasicScreenAddress(ScreenType.CollectionDetailScreen);

        public static ICompositeContentContainer CreateSwimLaneLaneDetail(IAddressable address, List<IContentContainer> containers, CollectionMetaData metaData, bool canLoadMore = false)
        {
            if (address.IsOfScreen(AnySwimLaneDetailAddress) == false)
            {
                throw new ArgumentException($"The container factory method does not support given address: {address}!");
            }
            
            // A null metaData yields a null slug here, so missing metadata and an empty slug both
            // raise ArgumentException before the container reads the slug.
            if (string.IsNullOrEmpty(metaData?.Slug))
            {
                throw new ArgumentException("Metadata and slug for swimlane detail containers must not be null or empty!", nameof(metaData));
            }
            
            return new CollectionDetailContainer(address, containers, metaData, true, canLoadMore);
        }
        
        public static ICompositeContentContainer CreateCollectionDetail(IAddressable address, List<IContentContainer> containers, CollectionMetaData metaData, bool canLoadMore = false)
        {
            if (address.IsOfScreen(AnyCollectionDetailAddress) == false)
            {
                throw new ArgumentException($"The container factory method does not support given address: {address}!");
            }
            
            // There is no slug check here, so a null metaData fails inside the
            // CollectionDetailContainer constructor instead.
            return new CollectionDetailContainer(address, containers, metaData, true, canLoadMore);
        }
        
        public static IDataContentContainer CreateDetailPageHeader<T>(IAddressable address, T data) where T : IContentData
        {
            // The component is added only if absent; null Components counts as absent, because the
            // null-conditional result is then not true.
            return new DetailPageHeaderContainer<T>(address.Components?.Contains("HeaderContainerId") == true ? address : address.WithComponent("HeaderContainerId"), data);
        }

        public static IDataContentContainer CreateDetailPageRouteProfile<T>(IAddressable address, T data) where T : IContentData
        {
            return new DetailPageRouteProfileContainer<T>(address.Components?.Contains("RouteProfile") == true ? address : address.WithComponent("RouteProfile"), data);
        }

        public static IDataContentContainer CreateDetailPageButtons<T>(IAddressable address, T data) where T : IContentData
        {
            return new DetailPageButtonsContainer<T>(address.Components?.Contains("ActionButtonsContainerId") == true ? address : address.WithComponent("ActionButtonsContainerId"), data);
        }

        public static IDataContentContainer CreateDetailPageDataTable<T>(IAddressable address, T data) where T : IContentData
        {
            return new DetailPageDataTableContainer<T>(address.Components?.Contains("DataTableContainerId") == true ? address : address.WithComponent("DataTableContainerId"), data);
        }

        public static IDataContentContainer CreateDetailPageChart<T>(IAddressable address, T data) where T : IContentData
        {
            return new DetailPageDataGraphContainer<T>(address.Components?.Contains("WorkoutDetailChart") == true ? address : address.WithComponent("WorkoutDetailChart"), data);
        }
        
        public static IContentContainer CreateDetailPageVideo(IAddressable addr, VideoViewModel viewModel)
        {
            var address = addr;
            // Unlike the other detail-page creators, the video container keeps the address as
            // given, with no role component added.
            return new DetailPageDataVideoContainer<VideoViewModel>(address, viewModel);
        }
        
        public static TileSizeType ToPresentationStyle(this PresentationStyle style)
        {
            switch (style)
            {
                case PresentationStyle.Tiny:
                    return TileSizeType.Tiny;
                
                case PresentationStyle.Small:
                    return TileSizeType.Small;
                
                case PresentationStyle.Medium:
                    return TileSizeType.Medium;
                
                case PresentationStyle.Large:
                    return TileSizeType.Large;

                case PresentationStyle.Huge:
                    return TileSizeType.Huge;
                
                default:
                    // Any value outside the five known styles throws ArgumentOutOfRangeException
                    // carrying the value.
                    throw new ArgumentOutOfRangeException(nameof(style), style, null);
            }
        }

        public static ContentContainerMetaData ToMetaData(this CompositeContainerMetaData metaData)
        {
            return metaData == null ? null : new ContentContainerMetaData(metaData);
        }

        public static CollectionMetaData ToCollectionMetaData(this CompositeContainerMetaData metaData)
        {
            // Returns null when either the metadata or its nested CollectionMetaData is missing;
            // otherwise both are passed to the new CollectionMetaData.
            return metaData?.CollectionMetaData == null ? null : new CollectionMetaData(metaData, metaData.CollectionMetaData);
        }
    }
}
