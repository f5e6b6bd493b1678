/*
 * Binds one icon-and-value attribute template. It finds the Icon image and Value label under the
 * root, loads the icon as a vector image from Resources and writes the text. The text colour falls
 * back to the default design text colour, and the icon is tinted only when a colour is given.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts
{
    public class Attribute : UitkTemplateScript
    {
        public Attribute(VisualElement root, string text,
            string iconPath, 
            Color? textColor = null, Color? iconColor = null) : base(root)
        {
            textColor ??= Colors.Design3.Text.Default;
            
            // Query
            UnityEngine.UIElements.Image icon = Root.AssertQ<UnityEngine.UIElements.Image>("Icon");
            Label valueLabel = Root.AssertQ<Label>("Value");

            icon.vectorImage = Resources.Load<VectorImage>(iconPath);
            if (iconColor.HasValue)
            {
                icon.tintColor = iconColor.Value;
            }
            
            valueLabel.text = text;
            valueLabel.style.color = textColor.Value;
        }
    }
}
