/*
 * A status bar item filled from a StatusBarContext, exposing its root and its navigable element.
 */
using Sydenor.Backend.Dashboard;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status
{
    public interface IStatusBarItem
    {
        void Set(StatusBarContext dataContext);
        VisualElement Root { get; }
        VisualElement NavigableElement { get; }
    }
}
