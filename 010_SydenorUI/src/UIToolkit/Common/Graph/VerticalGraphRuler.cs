/*
 * Draws a value axis along the right edge of its own box: one vertical line, plus tick lines and
 * left-aligned labels at evenly stepped values from zero up to HighValue. A change to HighValue,
 * ValueType or OmitZero, or to the element's geometry, calls Redraw. Redraw does nothing until the
 * element is laid out; after that it makes sure the line exists and rebuilds every tick and label
 * from scratch. The step is the first entry of a fixed 1-2-5 table whose height in pixels exceeds
 * the label height, and each label is formatted according to ValueType.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Graph {
    [UxmlElement]
    public partial class VerticalGraphRuler : VisualElement {
        public const string UssClassName = "vertical-graph-ruler";
        public const string LineClassName = "line";
        public const string VerticalLineClassName = "vertical-line";
        public const string TickLineClassName = "tick-line";
        public const string TickLabelClassName = "tick-label";
        /// <summary>
        /// Pixel height of each label and the minimum pixel gap between ticks; labels are shifted
        /// down by half of it so each one is centred on its tick.
        /// </summary>
        private const float LabelMinHeight = 60f;
        
        /// <summary>
        /// Candidate value steps, tried smallest first by FindMinSpan; the last entry is used when
        /// none of them is tall enough.
        /// </summary>
        private static readonly float[] markSpans = { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, };
        
        private readonly UnitSystem unitSystem;

        private float highValue = 100;

        [UxmlAttribute]
        public float HighValue {
            get => highValue;
            set {
                if (highValue == value) return;
                highValue = value;
                Redraw();
            }
        }

        private SydenorAttribute valueType = SydenorAttribute.Power;

        [UxmlAttribute, Tooltip("Type of value to display on the ruler labels, supports SydenorAttribute: Power, Altitude, Cadence, HeartRate, TargetFtp")]
        public SydenorAttribute ValueType {
            get => valueType;
            set {
                if (valueType == value) return;
                valueType = value;
                Redraw();
            }
        }
        
        /// <summary>
        /// Only read, never reassigned, so the value span equals HighValue and marks start at zero.
        /// </summary>
        private float lowValue = 0;
        private bool omitZero;

        [UxmlAttribute]
        public bool OmitZero {
            get => omitZero;
            set {
                if (omitZero == value) return;
                omitZero = value;
                Redraw();
            }
        }

        /// <summary>
        /// Any ValueType without its own case falls back to a whole-number string; only Altitude is
        /// passed the unit system.
        /// </summary>
        private string FormatValue(float value) {
            return ValueType switch {
                SydenorAttribute.Power => Units.FormatPower(value),
                SydenorAttribute.Altitude => Units.FormatClimb(value, unitSystem),
                SydenorAttribute.Cadence => Units.FormatCadence(value),
                SydenorAttribute.HeartRate => Units.FormatHeartRate(value),
                SydenorAttribute.TargetFtp => Units.FormatFtp(value),
                _ => value.ToString("0"),
            };
        }

        public VerticalGraphRuler() {
            AddToClassList(UssClassName);

            if (Application.isPlaying) {
                // The user profile is consulted only while playing; in the editor, or when no
                // manager or user is returned, the unit system keeps its default value.
                unitSystem = IoC.Get<IUserProfileManager>()?.GetUser()?.UnitSystem ?? default;
            }
            
            // Mark positions depend on contentRect height, so every geometry change rebuilds them.
            RegisterCallback<GeometryChangedEvent>(_ => Redraw());

            Redraw();
        }
        
        private void Redraw() {
            if (!this.IsLayouted()) return;
            
            DrawMainLine();

            GenerateMarks();
        }

        private void DrawMainLine() {
            var line = this.Q(classes: new[] {
                VerticalLineClassName,
            });

            // The main line is created once; later redraws find it by class and leave it in place.
            if (line != null) return;
            
            line = new VisualElement {
                name = "HorizontalLine",
            };
            line.AddToClassList(VerticalLineClassName);
            line.AddToClassList(LineClassName);

            line.style.position = Position.Absolute;
            // Anchored to top, right and bottom with no width set here, so its thickness comes
            // from styling.
            line.style.top = line.style.right = line.style.bottom = 0;
            
            Add(line);
        }

        private void GenerateMarks() {
            var totalHeight = contentRect.height;
            var span = highValue - lowValue;

            // Previous ticks and labels are removed before new ones are added, so repeated redraws
            // never stack marks.
            this.Query<VisualElement>(classes: TickLineClassName).ToList().ForEach(x => x.RemoveFromHierarchy());
            this.Query<VisualElement>(classes: TickLabelClassName).ToList().ForEach(x => x.RemoveFromHierarchy());
            
            var mainLine = this.Q(classes: VerticalLineClassName);

            // Value units per pixel. Example: HighValue 100 over 300 px gives 0.333; a step of 20
            // is 60 px and fails the strict test, so 50 (150 px) is chosen, giving marks 0, 50 and
            // 100.
            var pixelDistance = span / totalHeight;
            var minMarkSpan = FindMinSpan(pixelDistance, (int) LabelMinHeight);

            var marks = GenerateMarkPositions(span, minMarkSpan, pixelDistance, totalHeight);

            foreach (var (value, posY) in marks) {
                var tick = new VisualElement {
                    name = "TickLine",
                };
                tick.AddToClassList(LineClassName);
                tick.AddToClassList(TickLineClassName);
                tick.style.position = Position.Absolute;
                tick.style.right = 0;
                
                // The top mark is pinned with top = 0 rather than a bottom offset, so the last
                // tick sits exactly on the upper edge.
                if (value == marks.Last().value && posY == marks.Last().posY) {
                    tick.style.top = 0;
                } else {
                    tick.style.bottom = posY;
                }
                
                Add(tick);
                
                var label = new Label {
                    name = "TickLabel",
                };
                label.AddToClassList(TickLabelClassName);
                label.style.position = Position.Absolute;
                label.style.left = 0f;
                label.style.height = LabelMinHeight;
                label.style.unityTextAlign = TextAnchor.MiddleLeft;
                label.style.bottom = posY - 30f;

                label.text = FormatValue(value);
                
                Add(label);
            }
        }

        private float GetSpanWidth(TimeSpan span, TimeSpan pixelDuration) {
            return (float) (span.TotalSeconds / pixelDuration.TotalSeconds);
        }

        /// <summary>
        /// Returns the first step whose height in pixels (step divided by value-per-pixel) is
        /// strictly greater than reservedSpace, or the largest step if none qualifies.
        /// </summary>
        private static float FindMinSpan(float pixelDuration, int reservedSpace) {
            foreach (var span in markSpans) {
                if (span / pixelDuration > reservedSpace) return span;
            }

            return markSpans[markSpans.Length - 1];
        }

        private float GetSpanHeight(float span, float pixelDistance) {
            return span / pixelDistance;
        }

        /// <summary>
        /// maxValue is the value span and span is the step. Values and positions advance together
        /// from 0 until the value passes maxValue. If the range is not a whole number of steps, the
        /// last mark is replaced by maxValue one pixel below the top. Example: 120 over 300 px with
        /// step 50 gives 0, 50 and then 120 at 299 instead of 100 at 250.
        /// </summary>
        private System.Collections.Generic.List<(float value, float posY)> GenerateMarkPositions(float maxValue, float span, float pixelDistance, float usableHeight) {
            var marks = new System.Collections.Generic.List<(float value, float posY)>();
            var spanHeight = GetSpanHeight(span, pixelDistance);

            var posY = 0f;
            
            var markValue = 0f;
            while (markValue <= maxValue) {
                marks.Add((markValue, posY));
                markValue += span;
                posY += spanHeight;
            }

            if (marks.Last().value < maxValue) {
                marks.RemoveAt(marks.Count - 1);
                marks.Add((maxValue, usableHeight - 1));
            }

            // The first mark is always the zero mark, so skipping one drops it.
            if (omitZero) {
                marks = marks.Skip(1).ToList();
            }
            
            return marks;
        }
    }
}
