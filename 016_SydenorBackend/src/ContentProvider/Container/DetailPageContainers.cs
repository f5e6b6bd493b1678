/*
 * Typed wrappers for the data shown on a detail page. Each subclass only passes its address and
 * data to the base and adds nothing of its own. ContentContainerFactory picks the subclass for a
 * role and gives it a matching address component.
 */
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.ContentProvider.Container
{
    public class DetailPageContainer<T> : BaseDataContentContainer<T> where T : IContentData
    {
        /// <summary>
        /// Protected, so only the role-specific subclasses below can be created.
        /// </summary>
        protected DetailPageContainer(IAddressable address, T data) : base(address, data)
        {
        }
    }
    
    /// <summary>
    /// Made by CreateDetailPageHeader, with the HeaderContainerId component.
    /// </summary>
    public class DetailPageHeaderContainer<T> : DetailPageContainer<T> where T : IContentData
    {
        public DetailPageHeaderContainer(IAddressable address, T data) : base(address, data)
        {
        }
    }
    
    public class DetailPageRouteProfileContainer<T> : DetailPageContainer<T> where T : IContentData
    {
        public DetailPageRouteProfileContainer(IAddressable address, T data) : base(address, data)
        {
        }
    }

    public class DetailPageButtonsContainer<T> : DetailPageContainer<T> where T : IContentData
    {
        public DetailPageButtonsContainer(IAddressable address, T data) : base(address, data)
        {
        }
    }
    
    public class DetailPageDataTableContainer<T> : DetailPageContainer<T> where T : IContentData
    {
        public DetailPageDataTableContainer(IAddressable address, T data) : base(address, data)
        {
        }
    }
    
    /// <summary>
    /// Made by CreateDetailPageChart, tagged WorkoutDetailChart.
    /// </summary>
    public class DetailPageDataGraphContainer<T> : DetailPageContainer<T> where T : IContentData
    {
        public DetailPageDataGraphContainer(IAddressable address, T data) : base(address, data)
        {
        }
    }
    
    /// <summary>
    /// Created by CreateDetailPageVideo, which, unlike the other creators, leaves the address
    /// unchanged.
    /// </summary>
    public class DetailPageDataVideoContainer<T> : DetailPageContainer<T> where T : IContentData
    {
        public DetailPageDataVideoContainer(IAddressable address, T data) : base(address, data)
        {
        }
    }
}
