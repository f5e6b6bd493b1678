/*
 * Carries a route's thumbnail URLs in three sizes as a serializable data holder; the Obsolete
 * attribute makes any code that still uses it get a warning.
 */
using System;
using SoldeTia.Bff.Model.Attributes;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Thumbnail URLs of a route in several sizes.
    /// </summary>
    [Obsolete("Do not use anymore, must be removed from the SydenorApp first, after it can be removed - still used in 4.5")]
    [LastVersionUsed("4.5", Note = "Do not use anymore, must be removed from the SydenorApp first, after it can be removed - still used in 4.5")]
    [Serializable]
    public class RouteThumbnails
    {
        /// <summary>
        /// Each size has no default, so it stays null unless set.
        /// </summary>
        public string Small { get; set; }

        public string Medium { get; set; }

        public string Large { get; set; }
    }
}
