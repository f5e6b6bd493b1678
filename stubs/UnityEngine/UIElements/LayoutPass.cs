// Stand-in for the engine's UI Toolkit layout (internal to the engine): a plain flexbox pass over a panel's tree, from the inline
// styles (no style sheet is read): sizes in pixels or percent, margins, paddings, borders, flex-direction, flex-grow and
// flex-shrink, justify-content, align-items/align-self, absolute positions with left/top/right/bottom. An element with no size
// of its own takes the size of its children (text: an estimate from its font size). Records the elements whose rectangle changed.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    internal static class LayoutPass
    {
        // A length in pixels: a percentage of the reference, NaN for auto/none (or a percentage of an unknown reference).
        internal static float ToPixels(Length length, float reference, float whenUnset)
        {
            if (length.IsAuto() || length.IsNone())
                return whenUnset;
            return length.unit == LengthUnit.Percent ? reference * length.value / 100f : length.value;
        }

        internal static void Run(Panel panel, List<(VisualElement, Rect)> changed)
        {
            var root = panel.visualTree;
            var size = panel.size;
            SetRect(root, new Rect(0f, 0f, size.x, size.y), changed);
            LayoutChildren(root, changed);
        }

        private static void SetRect(VisualElement element, Rect rect, List<(VisualElement, Rect)> changed)
        {
            var old = element.layoutRect;
            element.layoutRect = rect;
            if (!element.laidOutInPanel || !Same(old, rect))
            {
                changed.Add((element, element.laidOutInPanel || !float.IsNaN(old.width) ? old : Rect.zero));
                element.laidOutInPanel = true;
            }
        }

        private static bool Same(Rect a, Rect b) => Eq(a.x, b.x) && Eq(a.y, b.y) && Eq(a.width, b.width) && Eq(a.height, b.height);

        private static bool Eq(float a, float b) => a == b || (float.IsNaN(a) && float.IsNaN(b));

        private static float Len(VisualElement e, string property, float reference)
        {
            if (e.inline == null || !e.inline.TryGet<StyleLength>(property, out var v))
                return float.NaN;
            return ToPixels(v.value, reference, float.NaN);
        }

        private static float Or0(float f) => float.IsNaN(f) ? 0f : f;

        private static bool IsRow(FlexDirection d) => d == FlexDirection.Row || d == FlexDirection.RowReverse;

        private static bool Hidden(VisualElement e) => e.resolvedStyle.display == DisplayStyle.None;

        // Padding plus border on each side.
        private static (float l, float t, float r, float b) Inset(VisualElement e, float refWidth)
        {
            var s = e.resolvedStyle;
            return (Or0(Len(e, "paddingLeft", refWidth)) + s.borderLeftWidth, Or0(Len(e, "paddingTop", refWidth)) + s.borderTopWidth,
                Or0(Len(e, "paddingRight", refWidth)) + s.borderRightWidth, Or0(Len(e, "paddingBottom", refWidth)) + s.borderBottomWidth);
        }

        private static (float l, float t, float r, float b) Margin(VisualElement e, float refWidth) =>
            (Or0(Len(e, "marginLeft", refWidth)), Or0(Len(e, "marginTop", refWidth)), Or0(Len(e, "marginRight", refWidth)), Or0(Len(e, "marginBottom", refWidth)));

        private static float Clamp(VisualElement e, float value, bool horizontal, float reference)
        {
            float min = Len(e, horizontal ? "minWidth" : "minHeight", reference);
            float max = Len(e, horizontal ? "maxWidth" : "maxHeight", reference);
            if (!float.IsNaN(max) && value > max)
                value = max;
            if (!float.IsNaN(min) && value < min)
                value = min;
            return value;
        }

        // The size an element takes from its own style, or else from its content.
        private static Vector2 Measure(VisualElement e, float refWidth, float refHeight)
        {
            if (Hidden(e))
                return Vector2.zero;
            float w = Len(e, "width", refWidth);
            float h = Len(e, "height", refHeight);
            if (float.IsNaN(w) || float.IsNaN(h))
            {
                var content = MeasureContent(e, float.IsNaN(w) ? float.NaN : w, float.IsNaN(h) ? float.NaN : h, refWidth);
                if (float.IsNaN(w))
                    w = content.x;
                if (float.IsNaN(h))
                    h = content.y;
            }
            return new Vector2(Clamp(e, w, true, refWidth), Clamp(e, h, false, refHeight));
        }

        private static Vector2 MeasureContent(VisualElement e, float width, float height, float refWidth)
        {
            var inset = Inset(e, refWidth);
            float cw = 0f, ch = 0f;
            if (e is TextElement text && !string.IsNullOrEmpty(text.text))
            {
                float fontSize = e.resolvedStyle.fontSize;
                // Lines break only at newline characters, and whiteSpace and the available width
                // are never read, whereas Unity's text layout wraps long lines when whiteSpace is
                // Normal and the width is limited.
                var lines = text.text.Split('\n');
                foreach (var line in lines)
                    cw = Math.Max(cw, line.Length * fontSize * 0.55f);
                ch = lines.Length * fontSize * 1.25f;
            }
            bool row = IsRow(e.resolvedStyle.flexDirection);
            float innerW = float.IsNaN(width) ? float.NaN : width - inset.l - inset.r;
            float innerH = float.IsNaN(height) ? float.NaN : height - inset.t - inset.b;
            float main = 0f, cross = 0f;
            foreach (var child in e.HierarchyChildren)
            {
                if (Hidden(child) || child.resolvedStyle.position == Position.Absolute)
                    continue;
                var size = Measure(child, innerW, innerH);
                var m = Margin(child, innerW);
                float childW = size.x + m.l + m.r, childH = size.y + m.t + m.b;
                main += row ? childW : childH;
                cross = Math.Max(cross, row ? childH : childW);
            }
            cw = Math.Max(cw, row ? main : cross);
            ch = Math.Max(ch, row ? cross : main);
            return new Vector2(cw + inset.l + inset.r, ch + inset.t + inset.b);
        }

        private static void LayoutChildren(VisualElement parent, List<(VisualElement, Rect)> changed)
        {
            var rect = parent.layoutRect;
            var inset = Inset(parent, parent.hierarchy.parent?.layoutRect.width ?? rect.width);
            float cx = inset.l, cy = inset.t;
            float cw = Math.Max(0f, rect.width - inset.l - inset.r), ch = Math.Max(0f, rect.height - inset.t - inset.b);
            var style = parent.resolvedStyle;
            var direction = style.flexDirection;
            bool row = IsRow(direction);
            bool reverse = direction == FlexDirection.RowReverse || direction == FlexDirection.ColumnReverse;
            float mainSize = row ? cw : ch, crossSize = row ? ch : cw;

            var flow = new List<VisualElement>();
            foreach (var child in parent.HierarchyChildren)
            {
                if (Hidden(child))
                {
                    SetRect(child, new Rect(0f, 0f, 0f, 0f), changed);
                    LayoutChildren(child, changed);
                }
                else if (child.resolvedStyle.position == Position.Absolute)
                {
                    PlaceAbsolute(child, cx, cy, cw, ch, changed);
                }
                else
                {
                    flow.Add(child);
                }
            }
            if (reverse)
                flow.Reverse();

            // flexWrap and alignContent are never read, so every flow child goes on a single line,
            // whereas Unity's layout starts new lines when flexWrap is Wrap and spreads those
            // lines by alignContent.
            int n = flow.Count;
            var mainSizes = new float[n];
            var crossSizes = new float[n];
            var margins = new (float l, float t, float r, float b)[n];
            float used = 0f;
            for (int i = 0; i < n; i++)
            {
                var child = flow[i];
                margins[i] = Margin(child, cw);
                var m = margins[i];
                float explicitW = Len(child, "width", cw), explicitH = Len(child, "height", ch);
                float basis = Len(child, "flexBasis", mainSize);
                var measured = Measure(child, cw, ch);
                float main = row ? (!float.IsNaN(basis) ? basis : !float.IsNaN(explicitW) ? explicitW : measured.x)
                                 : (!float.IsNaN(basis) ? basis : !float.IsNaN(explicitH) ? explicitH : measured.y);
                var align = child.resolvedStyle.alignSelf == Align.Auto ? style.alignItems : child.resolvedStyle.alignSelf;
                float explicitCross = row ? explicitH : explicitW;
                float cross = !float.IsNaN(explicitCross) ? explicitCross
                    : align == Align.Stretch ? crossSize - (row ? m.t + m.b : m.l + m.r)
                    : row ? measured.y : measured.x;
                mainSizes[i] = main;
                crossSizes[i] = Clamp(child, Math.Max(0f, cross), !row, row ? ch : cw);
                used += main + (row ? m.l + m.r : m.t + m.b);
            }

            float free = mainSize - used;
            if (free > 0f)
            {
                float grow = 0f;
                foreach (var child in flow)
                    grow += child.resolvedStyle.flexGrow;
                if (grow > 0f)
                {
                    for (int i = 0; i < n; i++)
                        mainSizes[i] += free * flow[i].resolvedStyle.flexGrow / grow;
                    free = 0f;
                }
            }
            else if (free < 0f)
            {
                float shrink = 0f;
                for (int i = 0; i < n; i++)
                    shrink += flow[i].resolvedStyle.flexShrink * mainSizes[i];
                if (shrink > 0f)
                {
                    for (int i = 0; i < n; i++)
                        mainSizes[i] = Math.Max(0f, mainSizes[i] + free * flow[i].resolvedStyle.flexShrink * mainSizes[i] / shrink);
                    free = 0f;
                }
            }
            // Min and max sizes are applied only after grow and shrink, so space that a clamped
            // child cannot take or give up is not handed on to its siblings, whereas Unity's
            // layout hands it on to the unclamped ones.
            for (int i = 0; i < n; i++)
                mainSizes[i] = Clamp(flow[i], mainSizes[i], row, row ? cw : ch);

            float cursor = 0f, gap = 0f;
            if (free > 0f)
            {
                switch (style.justifyContent)
                {
                    case Justify.Center:
                        cursor = free / 2f;
                        break;
                    case Justify.FlexEnd:
                        cursor = free;
                        break;
                    case Justify.SpaceBetween:
                        gap = n > 1 ? free / (n - 1) : 0f;
                        break;
                    case Justify.SpaceAround:
                        gap = n > 0 ? free / n : 0f;
                        cursor = gap / 2f;
                        break;
                    case Justify.SpaceEvenly:
                        gap = free / (n + 1);
                        cursor = gap;
                        break;
                }
            }

            for (int i = 0; i < n; i++)
            {
                var child = flow[i];
                var m = margins[i];
                var align = child.resolvedStyle.alignSelf == Align.Auto ? style.alignItems : child.resolvedStyle.alignSelf;
                float marginStart = row ? m.l : m.t, marginEnd = row ? m.r : m.b;
                float crossStart = row ? m.t : m.l, crossEnd = row ? m.b : m.r;
                float mainPos = cursor + marginStart;
                float crossPos = align switch
                {
                    Align.Center => (crossSize - crossSizes[i]) / 2f,
                    Align.FlexEnd => crossSize - crossSizes[i] - crossEnd,
                    _ => crossStart
                };
                if (reverse)
                    mainPos = mainSize - mainPos - mainSizes[i];
                float x = cx + (row ? mainPos : crossPos), y = cy + (row ? crossPos : mainPos);
                float w = row ? mainSizes[i] : crossSizes[i], h = row ? crossSizes[i] : mainSizes[i];
                // A relative element moves by its left/top (or back by its right/bottom).
                float left = Len(child, "left", cw), top = Len(child, "top", ch);
                float right = Len(child, "right", cw), bottom = Len(child, "bottom", ch);
                x += !float.IsNaN(left) ? left : !float.IsNaN(right) ? -right : 0f;
                y += !float.IsNaN(top) ? top : !float.IsNaN(bottom) ? -bottom : 0f;
                SetRect(child, new Rect(x, y, w, h), changed);
                LayoutChildren(child, changed);
                cursor += marginStart + mainSizes[i] + marginEnd + gap;
            }
        }

        private static void PlaceAbsolute(VisualElement child, float cx, float cy, float cw, float ch, List<(VisualElement, Rect)> changed)
        {
            var m = Margin(child, cw);
            float left = Len(child, "left", cw), top = Len(child, "top", ch);
            float right = Len(child, "right", cw), bottom = Len(child, "bottom", ch);
            float w = Len(child, "width", cw), h = Len(child, "height", ch);
            if (float.IsNaN(w) || float.IsNaN(h))
            {
                var measured = Measure(child, cw, ch);
                if (float.IsNaN(w))
                    w = !float.IsNaN(left) && !float.IsNaN(right) ? cw - left - right - m.l - m.r : measured.x;
                if (float.IsNaN(h))
                    h = !float.IsNaN(top) && !float.IsNaN(bottom) ? ch - top - bottom - m.t - m.b : measured.y;
            }
            w = Clamp(child, Math.Max(0f, w), true, cw);
            h = Clamp(child, Math.Max(0f, h), false, ch);
            float x = !float.IsNaN(left) ? cx + left + m.l : !float.IsNaN(right) ? cx + cw - right - w - m.r : cx + m.l;
            float y = !float.IsNaN(top) ? cy + top + m.t : !float.IsNaN(bottom) ? cy + ch - bottom - h - m.b : cy + m.t;
            SetRect(child, new Rect(x, y, w, h), changed);
            LayoutChildren(child, changed);
        }
    }
}
