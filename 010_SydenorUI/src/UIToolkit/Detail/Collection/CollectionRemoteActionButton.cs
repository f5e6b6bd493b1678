/*
 * Builds a remote-action button from a template element. The button's label gets the action's
 * title in upper case. A custom icon URL, when present, is loaded into a remote image; otherwise
 * `IsDeeplink` picks one of two built-in icons. The click runs the action's `Process`
 * asynchronously. `Create` is a shortcut that returns only the button.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.Backend.Sys;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail.Collection
{
    public class CollectionRemoteActionButton : UitkTemplateScript
    {
        public Button ControlButton { get; private set; }

        public CollectionRemoteActionButton(VisualElement root, RemoteAppAction action) : base(root)
        {
            ControlButton = root.AssertQ<Button>("Button");
            // A null title falls back to an empty string, so `ToUpper` always has a string to work
            // on.
            ControlButton.AssertQ<Label>().text = (action.ActionTitle ?? string.Empty).ToUpper();
            // Exactly one icon ends up visible. With a URL, both built-in icons hide and
            // `LoadCustomIcon` shows the custom one. Without a URL, the custom icon hides and
            // `IsDeeplink` selects either the deeplink or the weblink icon.
            ControlButton.AssertQ("IconDeeplink").SetDisplay(string.IsNullOrEmpty(action.ActionIconUrl) && action.IsDeeplink);
            ControlButton.AssertQ("IconWeblink").SetDisplay(string.IsNullOrEmpty(action.ActionIconUrl) && !action.IsDeeplink);
            LoadCustomIcon(action.ActionIconUrl);
            ControlButton.AsyncClicked(action.Process);
        }

        public static Button Create(VisualElement root, RemoteAppAction action)
            => new CollectionRemoteActionButton(root, action).ControlButton;

        void LoadCustomIcon(string iconUrl)
        {
            var icon = ControlButton.AssertQ<RemoteImage>("IconCustom");
            if (string.IsNullOrEmpty(iconUrl))
            {
                icon.SetDisplay(false);
                return;
            }

            icon.SetDisplay(true);
            icon.Url = iconUrl;
        }
    }
}
