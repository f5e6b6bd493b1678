/*
 * Describes a stroke as a width plus either a fixed color or a function that maps two integers to
 * a color.
 */
using System;
using UnityEngine;

namespace PeldaRia.Utils.Drawing
{
    public class Pen
    {
        public Func<int, int, Color> ColorFunc;
        public Color Color { get; set; }
        public float Width { get; set; }

        public Pen(Color color, float width)
        {
            this.Color = color;
            this.Width = width;
        }

        /// <summary>
        /// Built this way, Color keeps its default value.
        /// </summary>
        public Pen(Func<int, int, Color> colorFunc, float width)
        {
            this.ColorFunc = colorFunc;
            this.Width = width;
        }
    }
}
