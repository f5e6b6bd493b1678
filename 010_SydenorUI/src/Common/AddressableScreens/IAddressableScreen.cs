/*
 * A screen that takes a screen address and can be asked to update its content container.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.UI.Common.AddressableScreens
{
    public interface IAddressableScreen
    {
        IScreenAddress Address { get; }
        void SetAddress(IScreenAddress address);
        void RequestContainerUpdate();
    }
}
