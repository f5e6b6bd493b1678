/*
 * Builds segmented toggle bars in three looks: the default text bar, Design3 with image-and-text
 * items, and Workouts. Each Create registers an OnItemAdded listener before adding items, so every
 * item is colored as it arrives. It then sets height and bar style, sizes the bar to its preferred
 * width and adds a mouse-over pointer. The Style and SetStyle methods touch only the bar itself,
 * not its items.
 */
using PeldaRia.UI;
using PeldaRia.UI.ToggleBar;
using Sydenor.UI.Common.Consts;
using UnityEngine;
using UnityEngine.Events;
using Sydenor.UI.Common.Styles;

namespace Sydenor.UI.Common.Factories
{
    public static class ToggleBarFactory
    {
        public const float Height = 44;
        public const float Inset = 20;
        public const float CornerRadius = float.MaxValue;

        public static UIToggleBar Create(Transform parent, params string[] texts)
        {
            var toggleBar = UIRect.Create<UIToggleBar>(parent);
            // Registered before AddTextItems; if it were added afterwards, the initial items would
            // keep their default colors. The listener stays attached, so items added later get the
            // same colors. Only text items get their label restyled.
            toggleBar.OnItemAdded.AddListener(item =>
            {
                item.Background.BackgroundColor = Colors.Black;
                item.Foreground.BackgroundColor = Colors.Blue;

                if (item is UIToggleBarTextItem textItem)
                {
                    LabelFactory.SetStyle(textItem.Label);
                }                
            
            });
            toggleBar.AddTextItems(texts);
            toggleBar.Height = Height;
            SetStyle(toggleBar);
            // Runs once the items, height and inset are in place.
            toggleBar.SetPreferredWidth();
            toggleBar.AddComponent<MouseOverPointer>();
            return toggleBar;
        }
        
        public static void SetStyle(UIToggleBar toggleBar)
        {
            toggleBar.Inset = Inset;
            toggleBar.SetCornerRadius(CornerRadius);
            toggleBar.MaskChildren = true;
        }
        
        public static class Design3
        {
            /// <summary>
            /// Applies to the items and is half the bar's height of 92. The bar itself uses the
            /// outer float.MaxValue radius, which Style names explicitly.
            /// </summary>
            private const float CornerRadius = 46; 
            
            public static UIToggleBar Create(Transform parent, string name, UnityAction<int> onValueChanged = null, params (string, string)[] items)
            {
                var toggleBar = UIRect.Create<UIToggleBar>(parent, name);
                toggleBar.Height = 92;
                toggleBar.OnItemAdded.AddListener(item =>
                {
                    item.Background.BackgroundColor = Colors.Design3.Background.Canvas;
                    item.Foreground.BackgroundColor = Colors.Design3.Button.Secondary.Background.Rest;
                    item.Background.SetCornerRadius(CornerRadius);
                    item.Foreground.SetCornerRadius(CornerRadius);

                    // Only image-and-text items get the 32x32 icon, 16 spacing and centered text.
                    if (item is UIToggleBarImageTextItem imageTextItem)
                    {
                        imageTextItem.ImageLabel.Space               = 16;
                        imageTextItem.ImageLabel.HorizontalAlignment = HorizontalAlignment.Center;
                        imageTextItem.ImageLabel.Image.Size          = new Vector2(32, 32);
                        LabelFactory.Design3.Style(imageTextItem.ImageLabel.Label, LabelStyles.Text24Bold, Colors.Design3.Text.Default);
                    }                
                });
                toggleBar.AddImageTextItems(items);
                Style(toggleBar);
                toggleBar.SetPreferredWidth();
                toggleBar.AddComponent<MouseOverPointer>();
                // The handler is added only when one is given.
                if (onValueChanged != null)
                {
                    // The callback is attached after the items are added and the bar is sized.
                    toggleBar.OnValueChanged.AddListener(onValueChanged);
                }
                return toggleBar;
            }
            
            public static void Style(UIToggleBar toggleBar)
            {
                toggleBar.Inset = 48;
                toggleBar.Space = 0;
                toggleBar.BackgroundColor = Colors.Design3.Background.Canvas;
                toggleBar.SetCornerRadius(ToggleBarFactory.CornerRadius);
                toggleBar.InnerOffset = new Vector2(4, 4);
            }
        }

        public static class Workouts
        {
            /// <summary>
            /// Hides the outer Height inside this class, so Workouts bars are 52 high rather than
            /// 44.
            /// </summary>
            public const float Height = 52;
            
            public static UIToggleBar Create(Transform parent, params string[] texts)
            {
                var toggleBar = UIRect.Create<UIToggleBar>(parent);
                toggleBar.OnItemAdded.AddListener(item =>
                {
                    item.Background.BackgroundColor = Colors.Design3.Background.Canvas;
                    item.Foreground.BackgroundColor = Colors.Workouts.White;
                    item.Background.SetCornerRadius(8);
                    item.Foreground.SetCornerRadius(8);
                });
                toggleBar.AddTextItems(texts);
                toggleBar.Height = Height;
                SetStyle(toggleBar);
                toggleBar.SetPreferredWidth();
                toggleBar.AddComponent<MouseOverPointer>();
                return toggleBar;
            }
            
            /// <summary>
            /// Uses no inset or spacing, the same radius of 8 as the items, and a 4-pixel inner
            /// offset.
            /// </summary>
            public static void SetStyle(UIToggleBar toggleBar)
            {
                toggleBar.Inset = 0;
                toggleBar.Space = 0;
                toggleBar.BackgroundColor = Colors.Design3.Background.Canvas;
                toggleBar.SetCornerRadius(8);
                toggleBar.InnerOffset = new Vector2(4, 4);
            }
        }
    }
}
