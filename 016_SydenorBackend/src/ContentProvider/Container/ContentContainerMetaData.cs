/*
 * Client-side copy of a remote composite container's metadata, built field by field in the
 * constructor.
 */
using Sydenor.Backend.ContentProvider.Model;
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.ContentProvider.Container
{
    public class ContentContainerMetaData
    {
        public string Title { get; }
        
        public string Description { get; }

        public BackgroundImageViewModel Background { get; }
        
        public string FloatingBackgroundUrl { get; set; }
        
        public TileSizeType PresentationStyle { get; set; }
        
        public IReadOnlyList<RemoteAppAction> RemoteControls { get; }
        
        public DateTime? ExpiresAtUtc { get; set; }

        /// <summary>
        /// Builds a new instance on every read, so changing the settable style, background URL or
        /// expiry on one default never affects another.
        /// </summary>
        public static ContentContainerMetaData Default => new ContentContainerMetaData(new CompositeContainerMetaData
        {
            PresentationStyle = SoldeTia.Bff.Model.Content.PresentationStyle.Large
        });

        public ContentContainerMetaData(CompositeContainerMetaData metaData)
        {
            Title = metaData.Title;
            Description = metaData.Description;
            // A background image view model exists only when a background URL was sent; it is
            // marked Dynamic and carries the blur flag.
            Background = metaData.BackgroundUrl != null ? new BackgroundImageViewModel(metaData.BackgroundUrl, BackgroundImageViewModel.BackgroundType.Dynamic, metaData.BlurBackground) : null;
            FloatingBackgroundUrl = metaData.FloatingBackgroundUrl;
            PresentationStyle = metaData.PresentationStyle.ToPresentationStyle();
            // A missing remote list becomes an empty list, so RemoteControls is never null.
            RemoteControls = metaData.RemoteControls?.ConvertAll(x => new RemoteAppAction(x)) ?? new List<RemoteAppAction>();
            ExpiresAtUtc = metaData.ExpiresAt;
        }
    }
}
