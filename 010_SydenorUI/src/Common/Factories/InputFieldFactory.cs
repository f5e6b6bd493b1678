/*
 * Builds and styles the app's text input fields. Create and CreateErrorHighlighted make the
 * component under a parent and run BaseSetup, which sets a fixed width, a size-based height, then
 * SetStyle and a mouse-over pointer. They then hook the optional change callback, either directly
 * or through an InputFieldDebouncer component added to the same game object. GetHeight and
 * GetFontSize map the three InputFieldSize values to heights and font sizes, falling back to
 * Plain. Design3 is a separate path that takes every visual value from an InputFieldStyle instead
 * of these constants.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Sydenor.UI.Common.Factories
{
    public static class InputFieldFactory
    {
        public const float SmallHeight = 30.0F;

        public const float PlainHeight = 44.0F;
        
        public const float LargeHeight = 60.0F;

        public const float DefaultWidth = 225.0F;

        /// <summary>
        /// Passed unchanged to SetCornerRadius for every field styled by SetStyle.
        /// </summary>
        public const float CornerRadius = float.MaxValue;

        public const float DefaultDebounceDelay = 1.0F;  // 1 second default

        public static readonly Insets Insets = new Insets(20, 6, 20, 6);

        /// <summary>
        /// With a null callback no listener and no debouncer are added, whatever debounceSeconds
        /// is.
        /// </summary>
        public static UIInputField Create(Transform parent,
            InputFieldSize size = InputFieldSize.Plain,
            TextAnchor alignment = TextAnchor.MiddleLeft,
            UnityAction<string> onValueChanged = null,
            float debounceSeconds = 0f)
        {
            var inputField = UIRect.Create<UIInputField>(parent);
            BaseSetup(inputField, size, alignment);
            
            if (onValueChanged != null)
            {
                // A positive delay routes changes through a debouncer. The field forwards every
                // value to it, and the callback is given only to the debouncer, never registered
                // on the field itself. Zero or a negative delay registers the callback directly,
                // so it fires on every change.
                if (debounceSeconds > 0)
                {
                    var debouncer = inputField.gameObject.AddComponent<InputFieldDebouncer>();
                    debouncer.Initialize(debounceSeconds, onValueChanged);
                    inputField.OnValueChanged.AddListener(s => debouncer.OnInputValueChanged(s));
                }
                else
                {
                    inputField.OnValueChanged.AddListener(onValueChanged);
                }
            }
            
            return inputField;
        }

        /// <summary>
        /// Same setup and callback wiring as Create, for the error-highlighted field type, which
        /// BaseSetup accepts as a UIInputField.
        /// </summary>
        public static UIErrorHighlightedInputField CreateErrorHighlighted(Transform parent,
            InputFieldSize size = InputFieldSize.Plain,
            TextAnchor alignment = TextAnchor.MiddleLeft,
            UnityAction<string> onValueChanged = null,
            float debounceSeconds = 0f)
        {
            var inputField = UIRect.Create<UIErrorHighlightedInputField>(parent);
            BaseSetup(inputField, size, alignment);
            
            
            if (onValueChanged != null)
            {
                if (debounceSeconds > 0)
                {
                    var debouncer = inputField.gameObject.AddComponent<InputFieldDebouncer>();
                    debouncer.Initialize(debounceSeconds, onValueChanged);
                    inputField.OnValueChanged.AddListener(s => debouncer.OnInputValueChanged(s));
                }
                else
                {
                    inputField.OnValueChanged.AddListener(onValueChanged);
                }
            }

            return inputField;
        }

        /// <summary>
        /// Can also restyle an existing field. LabelFactory.SetStyle resets the text color to
        /// white, so each color and alignment assignment must come after its call; moving them
        /// earlier would leave white text. Example: Small gives font size 14 for both the text and
        /// the placeholder.
        /// </summary>
        public static void SetStyle(UIInputField inputField,
            InputFieldSize size = InputFieldSize.Plain,
            TextAnchor alignment = TextAnchor.MiddleLeft)
        {
            inputField.BackgroundColor = Colors.White;
            inputField.CaretWidth      = 2;
            inputField.AlwaysShowPlaceholder = true;
            var fontSize = GetFontSize(size);
            LabelFactory.SetStyle(inputField.Label, fontSize, Fonts.WorkSansBold);
            inputField.Label.Color     = Colors.Black;
            inputField.Label.Alignment = alignment;
            LabelFactory.SetStyle(inputField.Placeholder, fontSize, Fonts.WorkSansBold);
            inputField.Placeholder.Color     = Colors.Gray;
            inputField.Placeholder.Alignment = alignment;
            inputField.Insets                = Insets;
            inputField.SetCornerRadius(CornerRadius);
        }

        /// <summary>
        /// Width is always DefaultWidth and only height follows size; for example, Large gives a
        /// field 60 high by 225 wide.
        /// </summary>
        private static void BaseSetup(UIInputField inputField, InputFieldSize size, TextAnchor alignment)
        {
            inputField.Width  = DefaultWidth;
            inputField.Height = GetHeight(size);
            SetStyle(inputField, size, alignment);
            inputField.AddComponent<MouseOverPointer>();
        }

        /// <summary>
        /// Any value outside the three cases falls back to Plain's 44.
        /// </summary>
        public static float GetHeight(InputFieldSize size)
        {
            switch (size)
            {
                case InputFieldSize.Plain:
                    return PlainHeight;
                case InputFieldSize.Small:
                    return SmallHeight;
                case InputFieldSize.Large:
                    return LargeHeight;
                default:
                    return PlainHeight;
            }
        }
        
        /// <summary>
        /// Plain 16, Small 14, Large 19; unknown values fall back to 16.
        /// </summary>
        public static int GetFontSize(InputFieldSize size)
        {
            switch (size)
            {
                case InputFieldSize.Plain:
                    return 16;
                case InputFieldSize.Small:
                    return 14;
                case InputFieldSize.Large:
                    return 19;
                default:
                    return 16;
            }
        }

        public static class Design3
        {
            /// <summary>
            /// Unlike the outer Create, a listener is always added; with a null callback it does
            /// nothing because of the null-conditional invoke. The debouncer is used only when both
            /// a positive delay and a callback are given. Style runs last, after the placeholder
            /// text and listeners are in place.
            /// </summary>
            public static UIInputField Create(Transform parent, string name, InputFieldStyle style,
                UnityAction<string> onValueChanged, string placeholder = null, float debounceSeconds = 0f)
            {
                var inputField = UIRect.Create<UIInputField>(parent, name);

                if (placeholder != null)
                {
                    inputField.PlaceholderText = placeholder;
                } 
                
                if (debounceSeconds > 0 && onValueChanged != null)
                {
                    var debouncer = inputField.gameObject.AddComponent<InputFieldDebouncer>();
                    debouncer.Initialize(debounceSeconds, onValueChanged);
                    inputField.OnValueChanged.AddListener(s => debouncer.OnInputValueChanged(s));
                }
                else
                {
                    inputField.OnValueChanged.AddListener(s => onValueChanged?.Invoke(s));
                }
                
                inputField.AddComponent<MouseOverPointer>();
                Style(inputField, style);

                return inputField;
            }
            
            /// <summary>
            /// Only height comes from the style; width is left as the created field has it. Each
            /// LabelFactory.Design3.Style call applies the style's own alignment, which is
            /// overridden right after, so both texts stay middle-left. The single Inset value
            /// builds the Insets.
            /// </summary>
            public static void Style(UIInputField input, InputFieldStyle style)
            {
                input.BackgroundColor = style.BackgroundColor;
                input.Height          = style.Height;
                input.CaretWidth      = style.CaretWidth;
                
                LabelFactory.Design3.Style(input.Label, style.LabelStyle, style.TextColor);
                input.Label.Alignment = TextAnchor.MiddleLeft; // Force default alignment

                LabelFactory.Design3.Style(input.Placeholder, style.LabelStyle, style.PlaceholderColor);
                input.Placeholder.Alignment = TextAnchor.MiddleLeft; // Force default alignment

                input.Insets = new Insets(style.Inset);
            }
        }
    }
}
