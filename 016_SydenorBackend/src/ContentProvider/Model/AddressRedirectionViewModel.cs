using Sydenor.Backend.AnalyticsNew.Common;

namespace Sydenor.Backend.ContentProvider.Model
{
    /// <summary>
    /// Will redirect to given address once the tile of this model is clicked.
    /// </summary>
    public sealed class AddressRedirectionViewModel : BaseTileViewModel
    {
        public IScreenAddress TargetAddress { get; }

        /// <summary>
        /// Analytics are derived from the target address.
        /// </summary>
        public AddressRedirectionViewModel(IScreenAddress targetAddress) : base()
        {
            TargetAddress = targetAddress ?? throw new System.ArgumentNullException(nameof(targetAddress));
            Analytics = new AddressableTileAnalyticsData(targetAddress);
        }

        public override ITileAnalyticsData Analytics { get; }
    }
}
