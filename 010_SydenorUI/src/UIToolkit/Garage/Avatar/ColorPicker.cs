/*
 * Builds a row of color dots from a part's available hex colors and reports a click as that part
 * plus the chosen color through SelectedColorChanged. Set rebuilds the whole row on each call and
 * marks as active the dot whose color equals the selected one. A click then moves the "active"
 * class to the clicked dot.
 */
using System;
using System.Linq;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Color = UnityEngine.Color;

namespace Sydenor.UI.UIToolkit.Garage.Avatar
{
    public class ColorPicker : UitkTemplateScript
    {
        private readonly VisualElement container;
        public Action<AvatarPartItem, Color> SelectedColorChanged;
        
        private AvatarPartItem currentPart;

        public ColorPicker(VisualElement root) : base(root)
        {
            container = root.AssertQ<VisualElement>("Container");
            container.Clear();
        }
        
        public void Set(AvatarPartItem part, Color selectedColor)
        {
            container.Clear();
            // A null part leaves the row empty and keeps the previous currentPart.
            if (part == null) return;
            
            currentPart = part;
            Color[] colors = part.AvailableColors.Colors.Select(ColorUtils.FromHex).ToArray();
            
            for (int i = 0; i < colors.Length; i++)
            {
                Color color = colors[i];
                var button = CreateColorButton(color);
                button.focusable = true;
                // button and color are declared inside the loop, so each handler captures its own
                // dot and color.
                button.Clicked(() => ColorClicked(button, color));
                
                button.EnableInClassList("active", color == selectedColor);
                // With a single color, that dot gets both "first" and "last".
                button.EnableInClassList("first", i == 0);
                button.EnableInClassList("last", i == colors.Length - 1);
                
                container.Add(button);
            }
        }
        
        private VisualElement CreateColorButton(Color color)
        {
            // The outer element is what gets clicked and styled as active; the inner "Foreground"
            // carries the color.
            var background = new VisualElement();
            background.EnableInClassList("colorDotBackground", true);
            
            var foreground = new VisualElement { name = "Foreground" };
            foreground.EnableInClassList("colorDot", true);
            foreground.style.backgroundColor = color;
            
            background.Add(foreground);
            
            return background;
        }
        
        private void ColorClicked(VisualElement sender, Color color)
        {
            foreach (var ve in container.Children())
            {
                // After a click only the sender keeps the "active" class.
                ve.EnableInClassList("active", ve == sender);
            }

            SelectedColorChanged?.Invoke(currentPart, color);
        }
    }
}
