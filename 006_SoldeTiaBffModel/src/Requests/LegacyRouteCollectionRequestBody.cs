using System;
using SoldeTia.Bff.Model.Attributes;

namespace SoldeTia.Bff.Model.Requests
{
    /// <summary>
    /// Old structure of request to call endpoint for updating route collection.
    /// </summary>
    [Obsolete("Use UpdateRouteCollectionRequestBody with PUT routes/collections/{slug}.")]
    [LastVersionUsed("4.5", Note = "Use UpdateRouteCollectionRequestBody with PUT routes/collections/{slug}.")]
    [Serializable]
    public class LegacyRouteCollectionRequestBody
    {
        /// <summary>
        /// ID of route to add / remove.
        /// </summary>
        public string RouteId { get; set; }
    }
}
