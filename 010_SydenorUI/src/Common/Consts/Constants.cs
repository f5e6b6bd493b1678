/*
 * Holds the fixed layout sizes for the UI as nested static classes grouped by screen area, with no
 * runtime state. Most are compile-time constants, which C# copies into each caller when it
 * compiles, so a change reaches code in other assemblies only after they are rebuilt. Some values
 * are derived from others: the container paddings and grid spacings come from Page, and the
 * workout chart insets come from the container paddings. Editing Page.Paddings or
 * Page.SubtitlesHorizontalSpacing therefore moves all of them.
 */
using UnityEngine;

namespace Sydenor.UI.Common.Consts
{
    /// <summary>
    /// Members take 0 and 1 from their order, so inserting or reordering them changes any numeric
    /// value already stored.
    /// </summary>
    public enum FontTypeFace
    {
        Proportional,
        Monospaced
    }
    public static class Measures
    {
        public static class Tiles
        {
            public const float ContainerViewMargin = 24;
            public const float LargeTileWidthThreshold = 600;
            public const float MediumTileWidthThreshold = 300;
            /// <summary>
            /// Vector2 is a struct, which C# does not allow as a const, so the tile sizes are
            /// static readonly fields set during type initialization, while the other Tiles values
            /// stay const.
            /// </summary>
            public static readonly Vector2 TinyTileSize = new(552, 120);
            public static readonly Vector2 SmallTileSize = new(264, 276);
            public static readonly Vector2 MediumTileSize = new(264, 348);
            public static readonly Vector2 LargeTileSize = new(408, 556);
            public static readonly Vector2 HugeTileSize = new(840, 480);

            public const float ShadowOffset = 12f;
        }

        public static class Workout
        {
            public static class Chart
            {
                public const float FtpIndicatorIndent = 32f;
                public const float FtpIndicatorWidth = 112f;
                public const float PlotLeftIndent = 136f;
                public const int PlotAxisXSpace = 8;
                public const float PlotLabelSpace = 16;
                public const int MinAxisYTicksStep = 100;
                public const float SegmentLabelTop = 24f;

                /// <summary>
                /// The first and third arguments come from the container padding, 40 each, and the
                /// second and fourth are the fixed 62 and 65. Those paddings are consts resolved by
                /// the compiler, so the result does not depend on the order in which the static
                /// classes are initialized.
                /// </summary>
                public static readonly global::PeldaRia.UI.Insets Insets = new(
                    ContainerView.Padding.Top,
                    62,
                    ContainerView.Padding.Bottom,
                    65
                   );
            }
        }

        public static class ActionButtonsBar
        {
            public const float BigSpace = 40;
            public const float SmallSpace = 24;
        }

        public static class Buttons
        {
            public const float TextHeight = 40;
            public const float SmallHeight = 50;
            public const float MediumHeight = 64;
            public const float LargeHeight = 72;
            public const float XLargeHeight = 88;
            public const float XXLargeHeight = 96;
            public const float JumboHeight = 112;
        }

        public static class Common
        {
            public const float SeparatorHeight = 2;
            public const float SpinnerSize = 56;
            public const float LargeSpinnerSize = 100;

            public static class Spaces
            {
                public const float Small = 24;
                public const float Middle = 40;
            }
        }

        public static class ContainerView
        {
            public const float TitlesMaxWidth = 840;
            public const float TitleSubtitleSpacing = 16;
            public const float TitlesBottomMargin = 40;
            public const float BottomSpacing = 80;
            public const float BigSpace = 64;
            public const float SmallSpace = 24;

            /// <summary>
            /// All four sides equal Page.Paddings (40), so the container padding stays uniform.
            /// Giving Top or Bottom its own value also changes the workout chart insets, which read
            /// them.
            /// </summary>
            public static class Padding
            {
                public const float Top = Page.Paddings;
                public const float Right = Page.Paddings;
                public const float Bottom = Page.Paddings;
                public const float Left = Page.Paddings;
            }

            public static class GridView
            {
                /// <summary>
                /// Half of Page.SubtitlesHorizontalSpacing, 48 / 2 = 24, computed by the compiler.
                /// VerticalSpacing copies it, so grid gaps are 24 in both directions.
                /// </summary>
                public const float HorizontalSpacing = Page.SubtitlesHorizontalSpacing / 2;
                public const float VerticalSpacing = HorizontalSpacing;
            }
        }

        public static class ContentMenu
        {
            public const float Width = 136;
            public const float DefaultHeight = 1000;
            public const float MenuButtonPreferredHeight = 114;
            public const float MenuButtonCompactHeight = 80;
            public const float ButtonPreferredHeight = 90;
            public const float ButtonCompactHeight = 64;
            public const float BottomMargin = 26;
            public const float TopMargin = 40;
            public const float DefaultSpacing = 20;
            public const float MobileSpacing = 0;
            public const float ExtendedPanelWidth = 600;
        }

        public static class ContentSpace
        {
            public const float LeftMargin = 40;
            public const float RightMargin = 40;
            public const float BottomMargin = 40;
            public const float MaxDetailContentWidth = 1704;
            /// <summary>
            /// Equals ContainerView.TitlesMaxWidth (840), but the two are separate literals, so
            /// changing one leaves the other as it is.
            /// </summary>
            public const float MinimumContentWidth = 840;
        }

        public static class Dialog
        {
            public const float MaxHeight = 848;
            public const float DefaultWidth = 960;
            public const float Inset = 0;
            public const float Spacing = 48;
            public const float LabelSpacing = 8;
            public const float CloseInset = 40;
        }

        public static class FilterBar
        {
            public const float SeparatorWidth = 1;
            public const float Space = 16f;
            public const float SeparatorExtraSpace = 20f;
        }

        /// <summary>
        /// Source values for the derived paddings and grid spacings above. Consts may refer to ones
        /// declared later in the file because the compiler resolves them, not the runtime.
        /// </summary>
        public static class Page
        {
            public const float Paddings = 40;
            public const float SubtitlesHorizontalSpacing = 48;
        }

        public static class SearchBar
        {
            public const float Height = 120;
            public const float CompactHeight = 74;
            public const float Inset = 36;
            public const float Space = 48;
            public const float IconSize = 48;
        }

        public static class SidePanel
        {
            public const float HorizontalInset = 80;
            public const float VerticalInset = 40;
            public const float OuterInset = 24;
            public const float DefaultWidth = 960;

            public static class RideSettings
            {
                public const float DefaultItemHeight = 72;
                public const float ItemsVerticalInset = 32;
                public const float ButtonSpacing = 8;
                public const float SwitchInset = 20;
                public const float ValueSpacing = 40;
            }

            public static class SearchFilter
            {
                public const float DefaultItemHeight = 104;
                public const float Spacing = 24;
                public const float ItemIconSize = 48;
                public const float InputHeight = 80;
                public const float MaxPanelWidth = 1280f;

                public static class Section
                {
                    public const float HorizontalMargin = 80;
                    public const float VerticalMargin = 40;
                }
            }
        }

        public static class Sliders
        {
            public const float Thickness = 56;
        }

        public static class SortingBar
        {
            public const float Height = 72f;
        }

        public static class Table
        {
            public const float HorizontalSpacing = 80;
            public const float RowHeight = 84;
            public const float TopMargin = 64;
            public const float BottomMargin = 80;
        }

        public static class Toast
        {
            public const float Spacing = 40;
            public const float Inset = 40;
            public const float Height = 104;
            public const float IconSize = 48;
            public const float CloseIconSize = 40;

            public const float MaxWidth = 1600;
        }

        public static class ToggleBar
        {
            public const float ItemSpacing = 16;
            public const float InnerOffset = 4;
            public const float Spacing = 0f;
            public const float DefaultHeight = 92;
            public const float IconSize = 32;
            public const float Inset = 48;
        }

        public static class UpdateScreen
        {
            public const float Inset = 48;
            public const float BigSpacing = 48;
            public const float SmallSpacing = 8;
            public const float SideBarWidth = 520;
            public const float ContentWidth = 960;
        }
    }
}
