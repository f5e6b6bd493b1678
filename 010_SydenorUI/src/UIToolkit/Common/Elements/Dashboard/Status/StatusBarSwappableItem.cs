/*
 * Base for status bar items that let the owner switch their focusable navigation on and off.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status {
    public abstract class StatusBarSwappableItem : UitkTemplateScript {
        public abstract void EnableNavigation(bool enable);

        public StatusBarSwappableItem(VisualElement root) : base(root) { }
    }
}
