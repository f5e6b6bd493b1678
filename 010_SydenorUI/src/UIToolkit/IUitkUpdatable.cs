/*
 * Contract for UI Toolkit objects that get an OnUitkUpdate callback.
 */
using Sydenor.Backend.Common;

namespace Sydenor.UI.UIToolkit
{
    public interface IUitkUpdatable
    {
        void OnUitkUpdate();
    }
}
