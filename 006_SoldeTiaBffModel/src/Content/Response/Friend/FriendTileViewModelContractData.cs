/*
 * Tile wrapping one friend's data with its tile context; unlike most tiles it lacks the
 * Serializable attribute.
 */
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Friend
{
	public class FriendTileViewModelContractData : IContentViewModelContractData
	{
		public FriendContractData Data { get; set; }

		public TileContextContractData Context { get; set; }
	}
}
