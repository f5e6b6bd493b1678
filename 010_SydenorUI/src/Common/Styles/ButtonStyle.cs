/*
 * Bundles a button's label style, colors, layout and sizes into one object. Two constructors build
 * text styles, and two build icon-only styles that leave LabelStyle null. The LayoutType overloads
 * wrap the enum in a new SimpleButtonLayout and forward to their siblings. With copies the style,
 * overriding only the arguments that are given.
 */
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;

namespace Sydenor.UI.Common.Styles
{
    public class ButtonStyle
    {
        public LabelStyle LabelStyle { get; }
        /// <summary>
        /// ButtonColors is the only settable property, so an existing instance can change its
        /// colors while every other value stays fixed after construction.
        /// </summary>
        public ButtonColors ButtonColors { get; set; }
        public SimpleButtonLayout ButtonLayout { get; }
        public float Height { get; }
        public float Space { get; }
        public float Inset { get; }
        public float IconSize { get; }
        public int BorderSize { get; }
        public float CornerRadius { get; }

        /// <summary>
        /// Text constructor: inset, space, icon size and border default to zero, and the corner
        /// radius defaults to float.MaxValue.
        /// </summary>
        public ButtonStyle(
            LabelStyle labelStyle, 
            ButtonColors buttonColors, 
            SimpleButtonLayout.LayoutType layout,
            float height,
            float inset = 0,
            float space = 0,
            float iconSize = 0,
            int borderSize = 0,
            float cornerRadius = float.MaxValue
        ) : this(labelStyle, buttonColors, new SimpleButtonLayout(layout), height, inset, space, iconSize, borderSize, cornerRadius)
        {
            
        }
        
        public ButtonStyle(
            LabelStyle labelStyle, 
            ButtonColors buttonColors, 
            SimpleButtonLayout layout,
            float height,
            float inset = 0,
            float space = 0,
            float iconSize = 0,
            int borderSize = 0,
            float cornerRadius = float.MaxValue
        )
        {
            LabelStyle = labelStyle;
            ButtonColors = buttonColors;
            ButtonLayout = layout;
            Height = height;
            Inset = inset;
            Space = space;
            IconSize = iconSize;
            BorderSize = borderSize;
            CornerRadius = cornerRadius;
        }
        
        public ButtonStyle(
            ButtonColors buttonColors,
            float height,
            float iconSize,
            float inset = 0,
            float space = 0,
            SimpleButtonLayout.LayoutType layout = SimpleButtonLayout.LayoutType.IconOnly,
            int borderSize = 0,
            float cornerRadius = float.MaxValue
        ) : this(buttonColors, height, iconSize, inset, space, new SimpleButtonLayout(layout), borderSize, cornerRadius)
        {
        }
        
        /// <summary>
        /// Icon-only constructor: LabelStyle is set to null, and layout stays null when not given,
        /// unlike the overload above, which defaults to LayoutType.IconOnly.
        /// </summary>
        public ButtonStyle(
            ButtonColors buttonColors,
            float height,
            float iconSize,
            float inset = 0,
            float space = 0,
            SimpleButtonLayout layout = null,
            int borderSize = 0,
            float cornerRadius = float.MaxValue
        )
        {
            LabelStyle = null;
            ButtonColors = buttonColors;
            ButtonLayout = layout;
            Height = height;
            Inset = inset;
            Space = space;
            IconSize = iconSize;
            BorderSize = borderSize;
            CornerRadius = cornerRadius;
        }
        
        /// <summary>
        /// Nullable parameters separate "keep" from a value, so passing 0 for a size overrides it
        /// while null keeps it; LabelStyle, colors and layout cannot be reset to null this way. The
        /// copy goes through the SimpleButtonLayout constructor, so an icon-only style keeps its
        /// null LabelStyle unless one is passed.
        /// </summary>
        public ButtonStyle With(
            LabelStyle labelStyle = null, 
            ButtonColors buttonColors = null, 
            SimpleButtonLayout layout = null,
            float? height = null,
            float? inset = null,
            float? space = null,
            float? iconSize = null,
            int? borderSize = null,
            float? cornerRadius = null
        )
        {
            return new ButtonStyle(
                labelStyle ?? LabelStyle,
                buttonColors ?? ButtonColors,
                layout ?? ButtonLayout,
                height ?? Height,
                inset ?? Inset,
                space ?? Space,
                iconSize ?? IconSize,
                borderSize ?? BorderSize,
                cornerRadius ?? CornerRadius);
        }
    }
}
