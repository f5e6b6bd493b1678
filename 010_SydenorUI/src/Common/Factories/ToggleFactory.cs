/*
 * Creates checkbox toggles and on/off switches. The checkbox path sets the text, applies
 * SetStyle's fixed 30x30 background and 20x20 checkmark, then trims to size. The switch paths
 * differ only in how size and corner radii are set, and each Create adds a mouse-over pointer.
 */
using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using UnityEngine;
using Sydenor.UI.Common.Styles;

namespace Sydenor.UI.Common.Factories
{
    public static class ToggleFactory
    {
        public const float BackgroundCornerRadius = 8;
        public const float CheckmarkCornerRadius = 5;
        public const float Space = 20;
        public static readonly Vector2 BackgroundSize = new Vector2(30, 30);
        public static readonly Vector2 CheckmarkSize = new Vector2(20, 20);

        /// <summary>
        /// Text is set before styling and TrimSize runs last, so the trimmed size reflects the
        /// styled label.
        /// </summary>
        public static UIToggle Create(Transform parent, string text)
        {
            var toggle = UIRect.Create<UIToggle>(parent);
            toggle.Text = text;
            SetStyle(toggle);
            toggle.TrimSize();
            toggle.AddComponent<MouseOverPointer>();
            return toggle;
        }
        
        /// <summary>
        /// Left at the switch's own default size and radius.
        /// </summary>
        public static UISwitch CreateSwitch(Transform parent, string name=null)
        {
            var uiSwitch = UIRect.Create<UISwitch>(parent, name);
            uiSwitch.AddComponent<MouseOverPointer>();
            return uiSwitch;
        }

        /// <summary>
        /// The corner radius of 12 is half the 24 height; the handle reuses Space, giving 20x20.
        /// </summary>
        public static UISwitch CreateNewSwitch(Transform parent)
        {
            var uiSwitch = CreateSwitch(parent);
            uiSwitch.Size = new Vector2(42, 24);
            uiSwitch.SetCornerRadius(12f);
            uiSwitch.Handle.Size = new Vector2(Space, Space);
            return uiSwitch;
        }

        public static void SetStyle(UIToggle toggle)
        {
            toggle.Background.Size  = BackgroundSize;
            toggle.Background.SetCornerRadius(BackgroundCornerRadius);
            toggle.Background.BackgroundColor = Colors.White;
            toggle.Checkmark.Size   = CheckmarkSize;
            toggle.Checkmark.SetCornerRadius(CheckmarkCornerRadius);
            toggle.Checkmark.BackgroundColor  = Colors.Black;
            // Makes the label 16-point proportional white text.
            LabelFactory.SetStyle(toggle.Label);
            toggle.Space = Space;
        }

        public static class Design3
        {
            /// <summary>
            /// Builds the switch directly rather than through CreateSwitch. The handle is square at
            /// HandleSize, and both track and handle get a float.MaxValue corner radius.
            /// </summary>
            public static UISwitch Create(Transform parent, string name, SwitchStyle style)
            {
                var uiSwitch = UIRect.Create<UISwitch>(parent, name);
                uiSwitch.AddComponent<MouseOverPointer>();
                uiSwitch.HandleInset = style.HandleInset;
                uiSwitch.Size = new Vector2(style.Width, style.Height);
                uiSwitch.SetCornerRadius(float.MaxValue);
                uiSwitch.Handle.Size = new Vector2(style.HandleSize, style.HandleSize);
                uiSwitch.Handle.SetCornerRadius(float.MaxValue);
                return uiSwitch;
            }
        }
    }
}
