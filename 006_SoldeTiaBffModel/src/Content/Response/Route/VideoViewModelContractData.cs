/*
 * Serializable video block: thumbnail, title and video URLs.
 */
using System;
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Content.Response.Route
{
	[Serializable]
	public class VideoViewModelContractData : IContentViewModelContractData
	{
		public string ThumbnailUrl { get; set; }

		public string Title { get; set; }

		/// <summary>
		/// Starts as an empty list, so Add works without a null check.
		/// </summary>
		public List<string> VideoUrls { get; set; } = new List<string>();
	}
}
