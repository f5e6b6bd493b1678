/*
 * Summarizes one world for a list with a short description, and without the meta file and base
 * URLs the detail type carries.
 */
using System;

namespace SoldeTia.Bff.Model.Response.World
{
    /// <summary>
    /// Item of a list of worlds.
    /// </summary>
    [Serializable]
    public class WorldListItemContractData
    {
        public int Id { get; set; }

        public string Slug { get; set; }

        public int Version { get; set; }

        public string Name { get; set; }

        public string ShortDescription { get; set; }

        public string ThumbnailUrl { get; set; }

        public int OnlineRidersCount { get; set; }
    }
}
