using System;

namespace Sydenor.Backend.ContentProvider
{
    /// <summary>
    /// Matches addresses without their parameters, except dashboard and swim-lane detail addresses,
    /// which keep one entry per parameter set.
    /// </summary>
    public class SupportedAddressableComparer: ContentContainerAddress.ParameterLessEqualityComparer
    {

        /// <summary>
        /// A parameterless address used only to test whether another address is a swim-lane detail
        /// screen.
        /// </summary>
        private static readonly IScreenAddress AnySwimLaneDetailAddress = new BasicScreenAddress( ScreenType.SwimLaneDetailScreen );
        public override bool Equals( IAddressable? x, IAddressable? y )
        {
            bool baseEq = base.Equals( x, y );
            // Compare parameters for dashboard addresses to have unique entries for each dashboard. This may change in the future...
            if( x is DashboardScreenAddress dashX && y is DashboardScreenAddress dashY )
                return baseEq && dashX.Parameters.Equals( dashY.Parameters );
            if( x != null && y != null && x.IsOfScreen( AnySwimLaneDetailAddress ) && y.IsOfScreen( AnySwimLaneDetailAddress ) )
                return baseEq && x.Parameters.Equals( y.Parameters );

            return baseEq;
        }

        public override int GetHashCode( IAddressable obj)
        {
            var baseHash = base.GetHashCode( obj );

            // When parameters are present, calculate unique hash for each dashboard.
            if( obj is DashboardScreenAddress dashObj )
                return HashCode.Combine( baseHash, dashObj.Parameters.GetHashCode() );
            if( obj.IsOfScreen( AnySwimLaneDetailAddress ) )
                return HashCode.Combine( baseHash, obj.Parameters.GetHashCode() );

            return baseHash;

        }
    }
}
