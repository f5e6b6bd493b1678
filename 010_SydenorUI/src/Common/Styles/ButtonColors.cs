/*
 * Holds the background, border, text and icon state colors plus the spinner color of a button as
 * an immutable value. With copies it, replacing only the arguments that are given.
 */
using UnityEngine;

namespace Sydenor.UI.Common.Styles
{
    public class ButtonColors
    {
        public ButtonColors(StateColors background, StateColors border, StateColors text, StateColors icon, Color? spinner = null)
        {
            Background = background;
            Border = border;
            Text = text;
            Icon = icon;
            // The property initializer runs before this body, so a null spinner keeps
            // Consts.Colors.White.
            Spinner = spinner ?? Spinner;
        }

        /// <summary>
        /// A null argument means keep the current value, so With cannot clear a color set back to
        /// null.
        /// </summary>
        public ButtonColors With(
            StateColors background = null, 
            StateColors border = null, 
            StateColors text = null, 
            StateColors icon = null, 
            Color? spinner = null
        )
        {
            return new ButtonColors(
                background ?? Background,
                border ?? Border,
                text ?? Text,
                icon ?? Icon,
                spinner ?? Spinner);
        }

        public StateColors Background { get; }
        public StateColors Border { get; }
        public StateColors Text { get; }
        public StateColors Icon { get; }
        public Color Spinner { get; } = Consts.Colors.White;
    }
}
