using TMPro;
using UnityEngine;

namespace PeldaRia.UI
{
    /// <summary>
    /// A text in a rect, drawn by a TextMeshProUGUI. TrimSize fits the rect to the text.
    /// </summary>
    public class UILabel : UIRect
    {
        public TextMeshProUGUI TextComponent { get; private set; }

        public string Text
        {
            get => TextComponent.text;
            set => TextComponent.text = value;
        }

        public Color Color
        {
            get => TextComponent.color;
            set => TextComponent.color = value;
        }

        public TMP_FontAsset Font
        {
            get => TextComponent.font;
            set => TextComponent.font = value;
        }

        public float FontSize
        {
            get => TextComponent.fontSize;
            set => TextComponent.fontSize = value;
        }

        public FontStyles FontStyle
        {
            get => TextComponent.fontStyle;
            set => TextComponent.fontStyle = value;
        }

        public TextAnchor Alignment
        {
            get => ToTextAnchor(TextComponent.alignment);
            set => TextComponent.alignment = ToAlignmentOptions(value);
        }

        /// <summary>
        /// Wrap breaks lines at the rect's width; Overflow keeps each line whole.
        /// </summary>
        public HorizontalWrapMode HorizontalOverflow
        {
            get => TextComponent.enableWordWrapping ? HorizontalWrapMode.Wrap : HorizontalWrapMode.Overflow;
            set => TextComponent.enableWordWrapping = value == HorizontalWrapMode.Wrap;
        }

        /// <summary>
        /// Truncate cuts off lines past the rect's height; Overflow shows them.
        /// </summary>
        public VerticalWrapMode VerticalOverflow
        {
            get => TextComponent.overflowMode == TextOverflowModes.Overflow ? VerticalWrapMode.Overflow : VerticalWrapMode.Truncate;
            set => TextComponent.overflowMode = value == VerticalWrapMode.Overflow ? TextOverflowModes.Overflow : TextOverflowModes.Truncate;
        }

        public HorizontalAlignmentOptions HorizontalAlignment
        {
            get => TextComponent.horizontalAlignment;
            set => TextComponent.horizontalAlignment = value;
        }

        public VerticalAlignmentOptions VerticalAlignment
        {
            get => TextComponent.verticalAlignment;
            set => TextComponent.verticalAlignment = value;
        }

        public TextOverflowModes OverflowMode
        {
            get => TextComponent.overflowMode;
            set => TextComponent.overflowMode = value;
        }

        public bool EnableWordWrapping
        {
            get => TextComponent.enableWordWrapping;
            set => TextComponent.enableWordWrapping = value;
        }

        /// <summary>
        /// Auto sizing picks the font size from FontSizeMin to FontSizeMax.
        /// </summary>
        public bool EnableAutoSizing
        {
            get => TextComponent.enableAutoSizing;
            set => TextComponent.enableAutoSizing = value;
        }

        public float FontSizeMin
        {
            get => TextComponent.fontSizeMin;
            set => TextComponent.fontSizeMin = value;
        }

        public float FontSizeMax
        {
            get => TextComponent.fontSizeMax;
            set => TextComponent.fontSizeMax = value;
        }

        public bool RichText
        {
            get => TextComponent.richText;
            set => TextComponent.richText = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            TextComponent = AddComponent<TextMeshProUGUI>();
            // Labels don't take clicks; the views under them do.
            TextComponent.raycastTarget = false;
            TextComponent.enableWordWrapping = false;
            TextComponent.overflowMode = TextOverflowModes.Overflow;
        }

        /// <summary>
        /// The size the text needs when it may be at most width wide.
        /// </summary>
        public Vector2 GetTrimmedSize(float width)
        {
            return TextComponent.GetPreferredValues(width, float.PositiveInfinity);
        }

        /// <summary>
        /// Sizes the rect to the text on unbounded lines.
        /// </summary>
        public void TrimSize()
        {
            Size = GetTrimmedSize(float.PositiveInfinity);
        }

        /// <summary>
        /// Sizes the rect to the text wrapped at width; the rect is never wider than width.
        /// </summary>
        public void TrimSize(float width)
        {
            Vector2 size = GetTrimmedSize(width);
            Size = new Vector2(Mathf.Min(size.x, width), size.y);
        }

        /// <summary>
        /// Sets the width to the text's on unbounded lines; the height stays.
        /// </summary>
        public void TrimWidth()
        {
            Width = GetTrimmedSize(float.PositiveInfinity).x;
        }

        /// <summary>
        /// Sets the height to the text's at the current width; the width stays.
        /// </summary>
        public void TrimHeight()
        {
            Height = GetTrimmedSize(Width).y;
        }

        private static TMPro.TextAlignmentOptions ToAlignmentOptions(TextAnchor anchor)
        {
            switch (anchor)
            {
                case TextAnchor.UpperLeft: return TextAlignmentOptions.TopLeft;
                case TextAnchor.UpperCenter: return TextAlignmentOptions.Top;
                case TextAnchor.UpperRight: return TextAlignmentOptions.TopRight;
                case TextAnchor.MiddleLeft: return TextAlignmentOptions.Left;
                case TextAnchor.MiddleCenter: return TextAlignmentOptions.Center;
                case TextAnchor.MiddleRight: return TextAlignmentOptions.Right;
                case TextAnchor.LowerLeft: return TextAlignmentOptions.BottomLeft;
                case TextAnchor.LowerCenter: return TextAlignmentOptions.Bottom;
                default: return TextAlignmentOptions.BottomRight;
            }
        }

        private static TextAnchor ToTextAnchor(TextAlignmentOptions options)
        {
            switch (options)
            {
                case TextAlignmentOptions.TopLeft: return TextAnchor.UpperLeft;
                case TextAlignmentOptions.Top: return TextAnchor.UpperCenter;
                case TextAlignmentOptions.TopRight: return TextAnchor.UpperRight;
                case TextAlignmentOptions.Left: return TextAnchor.MiddleLeft;
                case TextAlignmentOptions.Center: return TextAnchor.MiddleCenter;
                case TextAlignmentOptions.Right: return TextAnchor.MiddleRight;
                case TextAlignmentOptions.BottomLeft: return TextAnchor.LowerLeft;
                case TextAlignmentOptions.Bottom: return TextAnchor.LowerCenter;
                default: return TextAnchor.LowerRight;
            }
        }

        /// <summary>
        /// The size the text needs on unbounded lines.
        /// </summary>
        public Vector2 GetTrimmedSize() => GetTrimmedSize(float.PositiveInfinity);
    }
}
