namespace Sydenor.Backend.Route.Search.Model
{
    public readonly partial struct RouteFilterData
    {
        /// <summary>
        /// A distance bound (lower or upper) is set.
        /// </summary>
        public bool AffectsDistance => Distance.Min.HasValue || Distance.Max.HasValue;

        /// <summary>
        /// A maximum-slope bound (lower or upper) is set.
        /// </summary>
        public bool AffectsSlopeMax => MaxSlope.Min.HasValue || MaxSlope.Max.HasValue;

        /// <summary>
        /// An average-slope bound (lower or upper) is set.
        /// </summary>
        public bool AffectsSlopeAvg => AvgSlope.Min.HasValue || AvgSlope.Max.HasValue;

        /// <summary>
        /// An ascent bound (lower or upper) is set.
        /// </summary>
        public bool AffectsAscend => Ascended.Min.HasValue || Ascended.Max.HasValue;
    }
}
