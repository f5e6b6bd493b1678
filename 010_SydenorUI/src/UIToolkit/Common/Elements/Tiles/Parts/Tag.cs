/*
 * Binds a tag chip template made of a background, an optional icon and an optional upper-cased
 * label. Colours that are not passed fall back to the canvas background, the default text colour
 * and the active icon colour. Each part is shown only when it has content. The background takes
 * the "icon-only" class when there is an icon but no text.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts
{
    public class Tag : UitkTemplateScript
    {
        public Tag(VisualElement root, string text,
             Color? backgroundColor = null, Color? textColor = null,
            string iconPath = null, Color? iconColor = null) : base(root)
        {
            backgroundColor ??= Colors.Design3.Background.Canvas;
            textColor ??= Colors.Design3.Text.Default;
            iconColor ??= Colors.Design3.Icon.Active;

            // Query
            VisualElement background = Root.AssertQ("TagBackground");
            UnityEngine.UIElements.Image icon = Root.AssertQ<UnityEngine.UIElements.Image>("Icon");
            Label label = Root.AssertQ<Label>("Label");

            // Load from Resources
            VectorImage iconVectorImage = string.IsNullOrEmpty(iconPath)
                ? null
                : Resources.Load<VectorImage>(iconPath);

            // Text
            string formattedText = string.IsNullOrEmpty(text) ? null : text.ToUpperInvariant();

            // Set visibility of each part
            icon.SetDisplay(iconVectorImage != null);
            label.SetDisplay(formattedText != null);
            // With neither an icon nor text, both parts are hidden and the class stays off, which
            // leaves only the coloured background.
            background.EnableInClassList("icon-only", iconVectorImage != null && formattedText == null);

            // Apply
            background.style.backgroundColor = backgroundColor.Value;

            label.text = formattedText;
            label.style.color = textColor.Value;

            icon.vectorImage = iconVectorImage;
            icon.tintColor = iconColor.Value;
        }
    }
}
