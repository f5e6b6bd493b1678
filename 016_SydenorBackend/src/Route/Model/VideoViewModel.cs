/*
 * Holds a title, a thumbnail URL and a list of video URLs, set once from raw values or from
 * contract data.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Route.Model
{
    public class VideoViewModel : IContentData
    {
        public List<string> VideoUrls { get; }
        public string ThumbnailUrl { get; }
        public string Title { get; }

        /// <summary>
        /// No checks here: null arguments are stored as they are, and the given list is kept, not
        /// copied.
        /// </summary>
        public VideoViewModel(List<string> videoUrls, string title, string thumbnailUrl)
        {
            VideoUrls = videoUrls;
            Title = title;
            ThumbnailUrl = thumbnailUrl;
        }

        public VideoViewModel(VideoViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            VideoUrls = data.VideoUrls;
            Title = data.Title;
            ThumbnailUrl = data.ThumbnailUrl;
        }
    }
}
