/*
 * Carries the filter, paging and sorting values of a group search as plain settable properties.
 * Nothing here validates or combines them, so the code that reads a query decides how each null or
 * empty value is treated.
 */
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Search.Model
{
    public class SearchQuery
    {
        public string UserIds { get; set; }
        public string Ids { get; set; }
        public string Labels { get; set; }
        
        public GroupAccessLevel? AccessLevel { get; set; }
        public IReadOnlyList<GroupFocusType> FocusTypes { get; set; }
        public IReadOnlyList<GroupAvgRidingTimeType> AvgRidingTimeTypes { get; set; }
        public IReadOnlyList<GroupAvgWattsPerKgType> AvgWattsPerKgTypes { get; set; }
        
        /// <summary>
        /// IsRecruiting is a plain bool, so an unset value reads as false, unlike the nullable
        /// AccessLevel.
        /// </summary>
        public bool IsRecruiting { get; set; }
        public string Country { get; set; }
        public string SearchText { get; set; }
        
        /// <summary>
        /// Offset and Limit are nullable, so an unset paging value can be told apart from an
        /// explicit zero.
        /// </summary>
        public int? Offset { get; set; }
        public int? Limit { get; set; }
        
        public string Sort { get; set; }
        public string Order { get; set; }
    }
}
