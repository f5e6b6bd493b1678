namespace SoldeTia.Bff.Model.Response
{
    using System;
    using SoldeTia.Bff.Model.Content;

    /// <summary>
    /// What a friend is doing right now and, when riding, on what (a route, an event or a
    /// workout).
    /// </summary>
    [Serializable]
    public class FriendOnlineStateContractData
    {
        public FriendOnlineStateTypeContractData State { get; set; }

        public FriendOnlineStateEntityTypeContractData EntityType { get; set; }

        /// <summary>
        /// Id of the route, event or workout, as text whatever the entity type.
        /// </summary>
        public string EntityId { get; set; }

        /// <summary>
        /// The route ridden in an event; null otherwise.
        /// </summary>
        public int? EntityRouteId { get; set; }

        public string EntityTitle { get; set; }

        public string EntityImageUrl { get; set; }

        /// <summary>
        /// The entity's tile, ready to show; may be null.
        /// </summary>
        public ContentContractData EntityTile { get; set; }

        public bool IsJoinable { get; set; }

        public DateTime StateChangedAt { get; set; }
    }
}
