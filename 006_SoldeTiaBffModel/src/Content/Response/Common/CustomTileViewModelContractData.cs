/*
 * Serializable server-styled tile: background color and brightness, title and description each
 * with icon and color, a top icon, a tap action and context.
 */
using System;
using SoldeTia.Bff.Model.Basic;

namespace SoldeTia.Bff.Model.Content.Response.Common
{
	[Serializable]
	public class CustomTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string BackgroundHighlightColor { get; set; }

		public bool BackgroundBright { get; set; }

		public string TitleText { get; set; }

		public string TitleIconUrl { get; set; }

		public string TitleColor { get; set; }

		public string DescriptionText { get; set; }

		public string DescriptionIconUrl { get; set; }

		public string DescriptionColor { get; set; }

		public string DescriptionBackgroundColor { get; set; }

		public string TopIconUrl { get; set; }

		/// <summary>
		/// Holds a whole action object, not a URL string; the URL lives in its AppActionUrl.
		/// </summary>
		public RemoteAppActionContractData AppActionUrl { get; set; }

		public TileContextContractData Context { get; set; }
	}
}
