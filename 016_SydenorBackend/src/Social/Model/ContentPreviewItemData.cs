/*
 * Builds the link preview model from its contract data by copying the display fields and
 * converting each tag and the optional navigate action into their own model types. The constructor
 * reads the argument without a null check, so a null contract throws NullReferenceException on the
 * first property access.
 */
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.Common;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Social.Model
{
    public class ContentPreviewItemData
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string ThumbnailUrl { get; set; }
        public string IconUrl { get; set; }
        public bool CircleIcon { get; set; }
        public List<TileTagData> Tags { get; set; }
        public RemoteAppAction NavigateAction { get; set; }

        public ContentPreviewItemData(LinkContentPreviewContractData linkContentPreviewContractData)
        {
            Url = linkContentPreviewContractData.Url;
            Title = linkContentPreviewContractData.Title;
            ThumbnailUrl = linkContentPreviewContractData.ThumbnailUrl;
            IconUrl = linkContentPreviewContractData.IconUrl;
            CircleIcon = linkContentPreviewContractData.CircleIcon;
            // A null tag list becomes an empty list, so callers can iterate Tags without checking
            // for null. ConvertAll returns a new list, so the contract's list is not shared.
            Tags = linkContentPreviewContractData.Tags != null ? linkContentPreviewContractData.Tags.ConvertAll(tag => new TileTagData(tag)) : new List<TileTagData>();
            // A missing action stays null rather than becoming an empty action, so consumers must
            // check before using NavigateAction.
            NavigateAction =
                linkContentPreviewContractData.NavigateAction != null ? new RemoteAppAction(linkContentPreviewContractData.NavigateAction) : null;
        }
    }
}
