/*
 * Colour pair for rest and hover states; the one-colour constructor gives both the same value, so
 * hovering shows no change.
 */
using UnityEngine;

namespace Sydenor.UI.Common.Styles
{
    public class StateColors
    {
        public StateColors(Color color)
        {
            Rest = Hover = color;
        }
        
        public StateColors(Color rest, Color hover)
        {
            Rest = rest;
            Hover = hover;
        }

        public Color Rest { get; }
        public Color Hover { get; }
    }
}
