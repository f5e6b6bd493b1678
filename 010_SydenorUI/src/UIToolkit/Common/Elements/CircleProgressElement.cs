/*
 * Draws a filled pie slice whose sweep is Value as a fraction of a full circle. It starts at the
 * top of the largest circle that fits the content rect. Both UXML attributes trigger a repaint
 * when set, and drawing is skipped until the element is on a panel and larger than 2 pixels each
 * way.
 */
using Sydenor.UI.Common.Consts;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements
{
    [UxmlElement]
    public partial class CircleProgressElement : VisualElement
    {
        [UxmlAttribute, Header("Timeout settings")] public float Value
        {
            get => value;
            set
            {
                this.value = value;
                MarkDirtyRepaint();
            }
        }

        [UxmlAttribute] public Color Color
        {
            get => color;
            set
            {
                color = value;
                MarkDirtyRepaint();
            }
        }

        private float value = 0.33f;
        private Color color = Colors.White;

        public CircleProgressElement()
        {
            generateVisualContent += DrawCanvas;
        }

        private void DrawCanvas(MeshGenerationContext ctx)
        {
            if (panel == null) return;

            const float minSize = 2f;
            if (contentRect.width <= minSize || contentRect.height <= minSize) return;

            // Clamping keeps the sweep within one turn. Value 1.5 draws a full disc, and -0.2
            // makes from equal to, so nothing is filled.
            var v = Mathf.Clamp01(Value);
            var p = ctx.painter2D;
            var center = contentRect.center;
            var radius = Mathf.Min(contentRect.width, contentRect.height) / 2f;
            
            p.strokeColor = color;
            p.fillColor = color;
            p.lineCap = LineCap.Butt;
            p.lineWidth = 4f;
            var from = Angle.Degrees(-90.0f);
            // Value 0.5 gives an end angle of 90 degrees, so the slice runs from the top, through
            // the right side, down to the bottom.
            var to = Angle.Degrees(v * 360.0f - 90.0f);
            p.BeginPath();
            p.Arc(center, radius, from, to);
            // Joining the arc end to the center and closing the path turns the arc into a wedge,
            // so Fill paints a pie slice rather than a band.
            p.LineTo(center); // add line from arc end to center
            p.ClosePath();
            p.Fill();
        }
    }
}
