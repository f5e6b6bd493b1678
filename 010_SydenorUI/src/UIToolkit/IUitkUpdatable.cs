using Sydenor.Backend.Common;
using Sydenor.Backend.Settings.Theme;
using Sydenor.UI.Common.ScreenOrientations;

namespace Sydenor.UI.UIToolkit
{
    /// <summary>
    /// Implemented by objects that take a per-update callback from the UI Toolkit layer.
    /// </summary>
    public interface IUitkUpdatable
    {
        void OnUitkUpdate();
    }
}
