/*
 * A side panel view with a settable title, a close handler registered through OnClose, and
 * navigation updates.
 */
using System;
using Sydenor.UI.Common.Navigation;

namespace Sydenor.UI.Common.SidePanelScreen
{
    public interface IPanelView
    {
        void SetTitle(string title);
        void OnClose(Action action);
        Action NeedsUpdateNavigation { get; set; }
        void UpdateNavigation(UINavigation navigation);
    }
}
