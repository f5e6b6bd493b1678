/*
 * Counts down from a set number of seconds, showing the remaining whole seconds as text over a
 * pie-shaped wedge that shrinks as time runs out. A scheduled tick about every 16 ms measures the
 * clock time elapsed since the previous tick, subtracts it from Value unless paused, and redraws
 * the circle through DrawCanvas. When Value reaches zero, the tick invokes TimeoutAction and
 * pauses its own schedule. Set restarts the schedule with a new duration and callback. Pause and
 * Resume only gate the subtraction, so the display keeps refreshing.
 */
using System;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Analytics;
using PeldaRia.Utils.Clocks;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements
{
    [UxmlElement( "TimeoutElement" )]
    public partial class TimeoutElement : VisualElement
    {
        private readonly Label countdownLabel;
        private readonly VisualElement circle;

        /// <summary>
        /// Clock time of the previous tick; each tick measures its delta from it.
        /// </summary>
        private TimeSpan lastUpdate;
        private bool paused;
        private readonly IVisualElementScheduledItem scheduledUpdate;
        
        [Header( "Timeout settings" )]
        [UxmlAttribute( "value" )]
        public float Value { get; set; }
        
        [UxmlAttribute( "max-value" )]
        public float MaxValue { get; set; }
        
        public Action TimeoutAction { get; set; }
        
        [UxmlAttribute( "color" )]
        public Color Color { get; set; } = Colors.Design3.Background.Canvas;

        public TimeoutElement()
        {
            style.width = 64;
            style.height = 64;
            style.alignItems = Align.Center;
            circle = new VisualElement
            {
                name = "Circle",
                style =
                {
                    width = 64,
                    height = 64
                }
            };
            circle.generateVisualContent += DrawCanvas;
            Add( circle );

            countdownLabel = new Label();
            countdownLabel.AddToClassList( "extra-bold32" );
            countdownLabel.AddToClassList( "on-color" );
            countdownLabel.AddToClassList( "numeric" );

            countdownLabel.style.position = Position.Absolute;
            countdownLabel.style.left = countdownLabel.style.right = 0;
            countdownLabel.style.bottom = countdownLabel.style.top = 0;

            Add( countdownLabel );
            
            scheduledUpdate = schedule.Execute( Update ).Every( 16 ); // Update every frame ~ 60fps
            lastUpdate = Clock.Now;
        }

        /// <summary>
        /// Only stops Value from shrinking; the schedule keeps ticking, so the label and circle
        /// still refresh.
        /// </summary>
        public void Pause()
        {
            if (paused)
                return;
            paused = true;
        }

        public void Resume()
        {
            if (!paused)
                return;
            paused = false;
        }

        /// <summary>
        /// Starts a new countdown: Value and MaxValue both become the duration in seconds, e.g. 30
        /// s gives 30 of 30 and a full circle. Resetting lastUpdate keeps time that passed before
        /// the call from being subtracted, and resuming the schedule restarts ticks that an earlier
        /// timeout paused. When an analytics name is given, its event fires just before onTimeout.
        /// </summary>
        public void Set( TimeSpan maxValue, Action onTimeout, string analyticsName = null )
        {
            Value = (float) maxValue.TotalSeconds;
            MaxValue = (float) maxValue.TotalSeconds;
            lastUpdate = Clock.Now;
            scheduledUpdate.Resume();
            TimeoutAction = () =>
            {
                if ( !string.IsNullOrEmpty( analyticsName ) )
                    this.FireAnalytics( analyticsName );
                onTimeout?.Invoke();
            };
        }

        private void Update()
        {
            // lastUpdate is reset on every tick, paused or not, so time spent paused is never
            // subtracted after Resume.
            var deltaTime = Clock.SecondsSince( lastUpdate );
            lastUpdate = Clock.Now;

            // The schedule pauses right after this, so the action runs once per countdown, and
            // Value can overshoot below zero by up to one tick. A freshly built element whose
            // Value is still 0 stops its schedule on the first tick and stays stopped until Set is
            // called.
            if ( Value <= 0 )
            {
                TimeoutAction?.Invoke();
                scheduledUpdate.Pause();
                return; // No need to update if the timeout has been reached
            }

            if ( !paused ) // If timeout is paused, we don't decrement the time left
                Value -= (float) deltaTime; // Decrement the time left
            // Rounds up, so 2.3 s left shows 3, and the label reads 0 only once Value is at or
            // below zero.
            countdownLabel.text = Mathf.CeilToInt( Value ).ToString(); // Update the countdown text
            circle.MarkDirtyRepaint(); // Redraw the circle as the time progresses
        }

        private void DrawCanvas( MeshGenerationContext ctx )
        {
            // Fraction of time left, e.g. 15 of 60 gives 0.25. The arc sweeps that fraction of a
            // full turn counterclockwise from the top, so 0.25 adds -90 degrees and ends at -180.
            var percentage = Mathf.Clamp01( Value / MaxValue );
            var painter = ctx.painter2D;
            var center = circle.contentRect.center;
            // With the 64 px wide circle this gives 30, so the 4 px stroke, centered on the arc,
            // reaches the 32 px edge.
            var radius = circle.contentRect.width / 2 - 2; // the -2 is to make some space for the stroke
            painter.strokeColor = Color;
            painter.fillColor = Color.WithAlpha( 0.4f );

            painter.lineCap = LineCap.Butt;
            painter.lineWidth = 4;

            var startAngle = Angle.Degrees( -90 ); // arc from top
            var endAngle = Angle.Turns( -percentage );

            var chosenAngle = Angle.Degrees( startAngle.ToDegrees() + endAngle.ToDegrees() );

            // Filled Circle with transparent color
            painter.BeginPath();
            // Closing the arc back to the center turns it into a filled wedge; the second path
            // strokes only the arc rim.
            painter.Arc( center, radius, startAngle, chosenAngle, ArcDirection.CounterClockwise );
            painter.LineTo( center );
            painter.ClosePath();
            painter.Fill( FillRule.NonZero );

            // Circle Stroke
            painter.BeginPath();
            painter.Arc( center, radius, startAngle, chosenAngle, ArcDirection.CounterClockwise );
            painter.Stroke();
        }
    }

}
