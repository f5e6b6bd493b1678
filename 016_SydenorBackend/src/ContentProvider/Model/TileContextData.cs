/*
 * Client-side tile context holding a subtitle and a tag list, converted to and from the remote
 * contract. Tags is never null: a missing contract or tag list becomes an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response;

namespace Sydenor.Backend.ContentProvider.Model
{
    public class TileContextData
    {
        public string Subtitle { get; }
        public IReadOnlyList<TileTagData> Tags { get; }
        /// <summary>
        /// The first tag's name, or null when there are no tags.
        /// </summary>
        public string CaptionTag => Tags.FirstOrDefault()?.Name;

        public static TileContextData FromContract(TileContextContractData contractData)
        {
            return new TileContextData(
                contractData?.Subtitle,
                contractData?.Tags?.ConvertAll(tag => new TileTagData(tag)) ??
                new List<TileTagData>()
            );
        }

        /// <summary>
        /// Builds a contract that holds only a caption tag; a null or empty caption leaves Tags
        /// null. As a round trip, FromContract(FromCaptionTag("x")).CaptionTag gives "x".
        /// </summary>
        public static TileContextContractData FromCaptionTag(string captionTag)
        {
            return new TileContextContractData
            {
                Tags = string.IsNullOrEmpty(captionTag) ? null : new List<SoldeTia.Bff.Model.Response.TagContractData> { new SoldeTia.Bff.Model.Response.TagContractData { Name = captionTag } }
            };
        }
        
        public TileContextData(string subtitle = null, IReadOnlyList<TileTagData> tags = null)
        {
            Subtitle = subtitle;
            Tags = tags ?? new List<TileTagData>();
        }
    }
}
