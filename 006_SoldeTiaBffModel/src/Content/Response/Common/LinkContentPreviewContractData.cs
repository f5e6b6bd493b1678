/*
 * Serializable preview of a linked item: URL, title, thumbnail and icon, a round-icon flag, tags
 * and a navigate action; unlike the tile types, it does not implement
 * IContentViewModelContractData.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Common
{
	[Serializable]
	public class LinkContentPreviewContractData
	{
		public string Url { get; set; }

		public string Title { get; set; }

		public string ThumbnailUrl { get; set; }

		public string IconUrl { get; set; }

		public bool CircleIcon { get; set; }

		public List<TagContractData> Tags { get; set; }

		public RemoteAppActionContractData NavigateAction { get; set; }
	}
}
