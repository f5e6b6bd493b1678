// Stand-in for TMPro.TMP_Text (TextMesh Pro): a text with its font, size, style, alignment,
// wrapping and overflow settings kept. Nothing is drawn; text is measured as the stand-in's fixed
// metrics give it (every character advances half the font size plus the character spacing, a line
// is 1.2 times the font size), wrapping at spaces where word wrapping is on. Rich-text tags take
// no room.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private const float AdvanceRatio = 0.5f;
        private const float LineHeightRatio = 1.2f;
        private static readonly Regex Tag = new Regex("<[^<>]*>");

        private string textField = string.Empty;

        public virtual string text
        {
            get => textField;
            set => textField = value ?? string.Empty;
        }

        public TMP_FontAsset font { get; set; }

        public float fontSize { get; set; } = 36f;

        public float fontSizeMin { get; set; } = 18f;

        public float fontSizeMax { get; set; } = 72f;

        public bool enableAutoSizing { get; set; }

        public FontStyles fontStyle { get; set; }

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        public HorizontalAlignmentOptions horizontalAlignment
        {
            get => (HorizontalAlignmentOptions)((int)alignment & 0xFF);
            set => alignment = (TextAlignmentOptions)((int)value | ((int)alignment & 0xFF00));
        }

        public VerticalAlignmentOptions verticalAlignment
        {
            get => (VerticalAlignmentOptions)((int)alignment & 0xFF00);
            set => alignment = (TextAlignmentOptions)((int)value | ((int)alignment & 0xFF));
        }

        public bool enableWordWrapping { get; set; } = true;

        public TextOverflowModes overflowMode { get; set; }

        public TMP_Text linkedTextComponent { get; set; }

        // In hundredths of an em.
        public float characterSpacing { get; set; }

        // In hundredths of an em.
        public float lineSpacing { get; set; }

        public bool richText { get; set; } = true;

        public float preferredHeight
        {
            get
            {
                var r = rectTransform;
                float width = r != null ? r.rect.width : float.PositiveInfinity;
                return GetPreferredValues(width, float.PositiveInfinity).y;
            }
        }

        public Vector2 GetPreferredValues(float width, float height) => GetPreferredValues(textField, width, height);

        // The size the text needs when it may be at most width wide (wrapping if word wrapping is
        // on).
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            var lines = Lines(text ?? string.Empty, width);
            float widest = 0f;
            foreach (var line in lines)
                widest = Math.Max(widest, LineWidth(line));
            float lineHeight = fontSize * LineHeightRatio + fontSize * lineSpacing / 100f;
            return new Vector2(widest, lines.Count * lineHeight);
        }

        private float Advance => fontSize * AdvanceRatio + fontSize * characterSpacing / 100f;

        private float LineWidth(string line) => line.Length == 0 ? 0f : line.Length * Advance;

        private List<string> Lines(string text, float width)
        {
            if (richText)
                text = Tag.Replace(text, string.Empty);
            var lines = new List<string>();
            foreach (var paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                if (!enableWordWrapping || float.IsInfinity(width) || LineWidth(paragraph) <= width)
                {
                    lines.Add(paragraph);
                    continue;
                }
                var line = string.Empty;
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && LineWidth(candidate) > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        // Lays the text out again with the stand-in's metrics: each character gets its box in the
        // text's local space, lines going down from the top-left of its rect.
        public void ForceMeshUpdate()
        {
            var r = rectTransform;
            var rect = r != null ? r.rect : default;
            float width = r != null ? rect.width : float.PositiveInfinity;
            float lineHeight = fontSize * LineHeightRatio + fontSize * lineSpacing / 100f;
            var lines = Lines(textField, width);
            var characters = new List<TMP_CharacterInfo>();
            for (int line = 0; line < lines.Count; line++)
            {
                float top = rect.yMax - line * lineHeight;
                for (int c = 0; c < lines[line].Length; c++)
                {
                    float left = rect.xMin + c * Advance;
                    characters.Add(new TMP_CharacterInfo
                    {
                        character = lines[line][c],
                        lineNumber = line,
                        topLeft = new Vector3(left, top, 0f),
                        topRight = new Vector3(left + Advance, top, 0f),
                        bottomLeft = new Vector3(left, top - lineHeight, 0f),
                        bottomRight = new Vector3(left + Advance, top - lineHeight, 0f)
                    });
                }
            }
            // As in TextMesh Pro, the array grows to a power of two above the count and never
            // shrinks; entries past the count keep what an earlier, longer text left there.
            int size = Math.Max(textInfo.characterInfo.Length, 8);
            while (size <= characters.Count)
                size *= 2;
            Array.Resize(ref textInfo.characterInfo, size);
            characters.CopyTo(textInfo.characterInfo);
            textInfo.characterCount = characters.Count;
            textInfo.lineCount = lines.Count;
        }
    }
}
