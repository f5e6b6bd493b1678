/*
 * A screen holding an IScreenAddress, which SetAddress sets and Address reads.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.UI.Common.Content.Screens
{
    public interface IAddressableScreen
    {
        IScreenAddress Address { get; }

        void SetAddress(IScreenAddress address);
        void RequestContainerUpdate();
    }
}
