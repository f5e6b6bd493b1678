/*
 * Initializes mock content for a given ride screen variant.
 */
using Sydenor.Backend.Training.Customization;

namespace Sydenor.UI.UIToolkit.Training.Customization
{
    public interface ICustomizableMock
    {
        public void MockInit(RideScreenVariant variant);
    }
}
