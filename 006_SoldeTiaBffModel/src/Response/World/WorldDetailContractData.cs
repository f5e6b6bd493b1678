/*
 * Holds one world's full details for a response: identity, version, name, meta file and base URLs,
 * full description, thumbnail and online rider count.
 */
using System;

namespace SoldeTia.Bff.Model.Response.World
{
    /// <summary>
    /// Detail of a world.
    /// </summary>
    [Serializable]
    public class WorldDetailContractData
    {
        public int Id { get; set; }

        public string Slug { get; set; }

        public int Version { get; set; }

        public string Name { get; set; }

        public string MetaFileUrl { get; set; }

        public string BaseUrl { get; set; }

        public string Description { get; set; }

        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// A plain int with no default, so it reads zero when unset.
        /// </summary>
        public int OnlineRidersCount { get; set; }
    }
}
