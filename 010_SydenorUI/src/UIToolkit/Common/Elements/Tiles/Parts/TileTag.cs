/*
 * Binds a tag template's background, icon, label and spacer elements to the given text, icon and
 * colors. Each part is shown only when it has content.
 */
using static Sydenor.UI.Common.Consts.Colors.Design3;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts
{
    public class TileTag : UitkTemplateScript
    {
        public TileTag(VisualElement root,
                       string       text,
                       Color?       backgroundColor = null,
                       Color?       textColor  = null,
                       string       iconPath   = null,
                       Color?       iconColor  = null)
            : base(root)
        {
            // Null colors fall back to the canvas background, default text and active icon colors.
            backgroundColor ??= Sydenor.UI.Common.Consts.Colors.Design3.Background.Canvas;
            textColor       ??= Text.Default;
            iconColor       ??= Icon.Active;

            VisualElement tagBackground = root.AssertQ("TagBackground");
            UnityEngine.UIElements.Image icon = root.AssertQ<UnityEngine.UIElements.Image>("Icon");
            Label         label         = root.AssertQ<Label>("Label");
            VisualElement spacer        = root.AssertQ("Spacer");

            VectorImage image = string.IsNullOrEmpty(iconPath)
                                    ? null
                                    : Resources.Load<VectorImage>(iconPath);

            string displayText = string.IsNullOrEmpty(text)
                                     ? null
                                     : text.ToUpperInvariant();

            // An empty icon path or text hides its element. The spacer shows only when both an
            // icon and text are present. If both are missing, only the colored background remains.
            icon.SetDisplay(image != null);
            label.SetDisplay(displayText != null);
            spacer.SetDisplay(image != null && displayText != null);

            // The icon-only class is set for an icon without text and removed in every other case.
            tagBackground.EnableInClassList("icon-only", image != null && displayText == null);
            tagBackground.style.backgroundColor = backgroundColor.Value;

            label.text                  = displayText;
            label.style.color           = textColor.Value;
            icon.vectorImage            = image;
            icon.tintColor              = iconColor.Value;
        }
    }
}
