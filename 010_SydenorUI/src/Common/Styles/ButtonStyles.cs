/*
 * Defines the preset button appearances used across the UI, each a ButtonStyle built from a label
 * style, a ButtonColors set of state colours, a layout and pixel sizes such as height, inset,
 * space and icon size. Families in nested static classes keep their colours in private static
 * readonly fields and offer a ladder of sizes that share them, while standalone presets build
 * their colours inline. Every public style property is expression-bodied, so each read builds a
 * new ButtonStyle. RoundIconLayout gives round and icon-only presets a fixed square size with the
 * icon centred, and the hyperlink presets start from an existing size through With.
 */
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Styles
{
    public static class ButtonStyles
    {
        /// <summary>
        /// Gives round and icon-only styles a fixed square size; callers usually pass the same
        /// value as the style's height so that the reported size and the height agree.
        /// </summary>
        public static SimpleButtonLayout RoundIconLayout(float size)
        {
            // The size function ignores all three of its arguments and returns size by size, and
            // the layout function sets the Center of its second argument to half the Size of its
            // first: a first argument of 72 by 72 puts the centre at (36, 36).
            return new SimpleButtonLayout(
                layoutFunc: (b, i, _) => i.Center = b.Size / 2,
                sizeFunc: (_, _, _) => new UnityEngine.Vector2(size, size)
            );
        }

        /// <summary>
        /// Text, background and border are all clear, so only the icon shows even though a label
        /// style and an icon-right-of-text layout are set; the icon is 32 inside a height of 40.
        /// </summary>
        public static ButtonStyle IconButton => new(
            labelStyle: LabelStyles.Buttons.Text,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Clear),
                border: new StateColors(Colors.Clear),
                text: new StateColors(Colors.Clear),
                icon: new StateColors(Colors.Design3.Icon.OnColor)
            ),
            layout: SimpleButtonLayout.LayoutType.IconRightOfText,
            height: 40,
            iconSize: 32
        );

        /// <summary>
        /// The inset is written as a sum, 64 + 52 = 116; changing either part changes the button's
        /// side insets.
        /// </summary>
        public static ButtonStyle VideoButton => new(
            labelStyle: LabelStyles.Buttons.Text,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Design3.Background.Overlay),
                border: new StateColors(Colors.Clear),
                text: new StateColors(Colors.Clear),
                icon: new StateColors(Colors.White)
            ),
            layout: SimpleButtonLayout.LayoutType.IconRightOfText,
            height: 40,
            inset: 64 + 52,
            iconSize: 64
        );
        
        /// <summary>
        /// Both the height and the icon size follow iconSize, and the round layout gets the same
        /// value, so the button stays square: the default of 40 gives a 40 by 40 button. The icon has a second
        /// state colour where the other icon-only styles have one.
        /// </summary>
        public static ButtonStyle IconOnly(float iconSize = 40) => new(
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Clear),
                border: new StateColors(Colors.Clear),
                text: new StateColors(Colors.Clear),
                icon: new StateColors(Colors.Design3.Icon.Active, Colors.Design3.NonContextual.PlatinumGray.Default)
            ),
            height: iconSize,
            iconSize: iconSize,
            layout: RoundIconLayout(iconSize)
        );

        /// <summary>
        /// Accent sizes step up together: height 50, 64, 72, 88, 96, 112, inset 20 then 40 then 64,
        /// space 20 then 24 then 32, and icon size 18, 32, 40, 48. Secondary and Destructive reuse
        /// the same numbers for the sizes they offer.
        /// </summary>
        public static class Accent
        {
            /// <summary>
            /// Static readonly fields initialise in the order written, so these four must stay
            /// above ButtonColors, which reads them; moved below it, ButtonColors would be built
            /// from fields that are not yet set. The same order rule holds in every family below.
            /// </summary>
            private static readonly StateColors Background = new StateColors(Colors.Design3.Button.Accent.Background.Rest, Colors.Design3.Button.Accent.Background.Hover);
            /// <summary>
            /// The border is clear, and no Accent size passes a borderSize.
            /// </summary>
            private static readonly StateColors Border = new StateColors(Colors.Clear);
            private static readonly StateColors Text = new StateColors(Colors.Design3.Button.Accent.Text.Default);
            private static readonly StateColors Icon = new StateColors(Colors.Design3.Button.Accent.Icon.Default);
            /// <summary>
            /// Only this family passes a spinner colour, so its busy spinner takes the on-colour icon
            /// colour instead of white.
            /// </summary>
            private static readonly ButtonColors ButtonColors = new(Background, Border, Text, Icon, spinner: Colors.Design3.Icon.OnColor);
            /// <summary>
            /// Every Accent size places the icon left of the text, so changing this moves the icon
            /// in all of them.
            /// </summary>
            private static readonly SimpleButtonLayout.LayoutType LayoutType = SimpleButtonLayout.LayoutType.IconLeftOfText;
            
            /// <summary>
            /// Small is the only Accent size with an inset of 20; the icon size of 18 is the
            /// smallest in the family.
            /// </summary>
            public static ButtonStyle Small => new(LabelStyles.Buttons.Small, ButtonColors, LayoutType, height: 50, inset: 20, space: 20, iconSize: 18);
            /// <summary>
            /// Medium, Large and XLarge differ only in label style and in height, 64, 72 and 88;
            /// inset 40, space 20 and icon 32 are shared.
            /// </summary>
            public static ButtonStyle Medium => new(LabelStyles.Buttons.Medium, ButtonColors, LayoutType, height: 64, inset: 40, space: 20, iconSize: 32);
            public static ButtonStyle Large => new(LabelStyles.Buttons.Large, ButtonColors, LayoutType, height: 72, inset: 40, space: 20, iconSize: 32);
            public static ButtonStyle XLarge => new(LabelStyles.Buttons.XLarge, ButtonColors, LayoutType, height: 88, inset: 40, space: 20, iconSize: 32);
            /// <summary>
            /// XXLarge is the first size with inset 64 and space 24, and the icon grows to 40.
            /// </summary>
            public static ButtonStyle XXLarge => new(LabelStyles.Buttons.XxLarge, ButtonColors, LayoutType, height: 96, inset: 64, space: 24, iconSize: 40);
            /// <summary>
            /// Jumbo keeps the inset of 64 but widens the space to 32 and the icon to 48.
            /// </summary>
            public static ButtonStyle Jumbo => new(LabelStyles.Buttons.Jumbo, ButtonColors, LayoutType, height: 112, inset: 64, space: 32, iconSize: 48);
        }
        
        /// <summary>
        /// Secondary offers Medium to Jumbo with the Accent numbers, plus two round icon sizes, and
        /// passes no spinner colour.
        /// </summary>
        public static class Secondary
        {
            private static readonly StateColors Background = new(Colors.Design3.Button.Secondary.Background.Rest, Colors.Design3.Button.Secondary.Background.Hover);
            private static readonly StateColors Border = new(Colors.Clear);
            private static readonly StateColors Text = new(Colors.Design3.Button.Secondary.Text.Default);
            private static readonly StateColors Icon = new(Colors.Design3.Button.Secondary.Icon.Default);
            private static readonly ButtonColors ButtonColors = new(Background, Border, Text, Icon);
            private static readonly SimpleButtonLayout.LayoutType LayoutType = SimpleButtonLayout.LayoutType.IconLeftOfText;
            
            public static ButtonStyle Medium => new(LabelStyles.Buttons.Medium, ButtonColors, LayoutType, height: 64, inset: 40, space: 20, iconSize: 32);
            public static ButtonStyle Large => new(LabelStyles.Buttons.Large, ButtonColors, LayoutType, height: 72, inset: 40, space: 20, iconSize: 32);
            public static ButtonStyle XLarge => new(LabelStyles.Buttons.XLarge, ButtonColors, LayoutType, height: 88, inset: 40, space: 20, iconSize: 32);
            public static ButtonStyle XXLarge => new(LabelStyles.Buttons.XxLarge, ButtonColors, LayoutType, height: 96, inset: 64, space: 24, iconSize: 40);
            public static ButtonStyle Jumbo => new(LabelStyles.Buttons.Jumbo, ButtonColors, LayoutType, height: 112, inset: 64, space: 32, iconSize: 48);

            /// <summary>
            /// The round layout is built with 72, which sets the button's calculated size to 72 by
            /// 72, the height given here.
            /// </summary>
            public static ButtonStyle LargeRoundIcon => new(LabelStyles.Buttons.Large, ButtonColors, layout: ButtonStyles.RoundIconLayout(72), height: 72, inset: 40, space: 20, iconSize: 32);
            /// <summary>
            /// This style uses the Large label style even though its size is XLarge, and its icon
            /// size is 48 rather than the 32 of XLarge.
            /// </summary>
            public static ButtonStyle XLargeRoundIcon => new(LabelStyles.Buttons.Large, ButtonColors, layout: ButtonStyles.RoundIconLayout(88), height: 88, inset: 40, space: 20, iconSize: 48);
            
        }
        
        /// <summary>
        /// Tertiary buttons are the only family here with a visible border. Every size sets
        /// borderSize 2 so the Rest and Hover border colours show.
        /// </summary>
        public static class Tertiary
        {
            private static readonly StateColors Background = new(Colors.Design3.Button.Tertiary.Background.Rest, Colors.Design3.Button.Tertiary.Background.Hover);
            private static readonly StateColors Border = new(Colors.Design3.Button.Tertiary.Border.Rest, Colors.Design3.Button.Tertiary.Border.Hover);
            private static readonly StateColors Text = new(Colors.Design3.Button.Tertiary.Text.Default);
            private static readonly StateColors Icon = new(Colors.Design3.Button.Tertiary.Icon.Default);
            private static readonly ButtonColors ButtonColors = new(Background, Border, Text, Icon);
            private static readonly SimpleButtonLayout.LayoutType LayoutType = SimpleButtonLayout.LayoutType.IconLeftOfText;

            /// <summary>
            /// Large to Jumbo repeat the Accent numbers and add borderSize 2.
            /// </summary>
            public static ButtonStyle Large => new(LabelStyles.Buttons.Large, ButtonColors, LayoutType, height: 72, inset: 40, space: 20, iconSize: 32, borderSize: 2);
            public static ButtonStyle XLarge => new(LabelStyles.Buttons.XLarge, ButtonColors, LayoutType, height: 88, inset: 40, space: 20, iconSize: 32, borderSize: 2);
            public static ButtonStyle XXLarge => new(LabelStyles.Buttons.XxLarge, ButtonColors, LayoutType, height: 96, inset: 64, space: 24, iconSize: 40, borderSize: 2);
            public static ButtonStyle Jumbo => new(LabelStyles.Buttons.Jumbo, ButtonColors, LayoutType, height: 112, inset: 64, space: 32, iconSize: 48, borderSize: 2);
            
            /// <summary>
            /// Medium is 64 high with an icon size of 12 and side insets of 64, which differs from
            /// the Medium sizes of the other families.
            /// </summary>
            public static ButtonStyle Medium => new(LabelStyles.Buttons.Medium, ButtonColors, LayoutType, height: 64, inset: 64, space: 32, iconSize: 12, borderSize: 2);

            /// <summary>
            /// The round layout is 72 square, the height passed here.
            /// </summary>
            public static ButtonStyle LargeRoundIcon => new(LabelStyles.Buttons.Large, ButtonColors, layout: ButtonStyles.RoundIconLayout(72), height: 72, inset: 32, space: 16, iconSize: 40, borderSize: 2);
            /// <summary>
            /// Matches Secondary's XLargeRoundIcon, including the Large label style and the icon of
            /// 48, and adds the border of 2; the round layout of 88 equals the height.
            /// LargeRoundIcon uses inset 32, space 16 and icon 40 instead.
            /// </summary>
            public static ButtonStyle XLargeRoundIcon => new(LabelStyles.Buttons.Large, ButtonColors, layout: ButtonStyles.RoundIconLayout(88), height: 88, inset: 40, space: 20, iconSize: 48, borderSize: 2);

            /// <summary>
            /// Starts from XLarge and hands With a colour set that differs from the family's only
            /// in the Inactive icon colour, plus a layout that puts the icon right of the text
            /// rather than left.
            /// </summary>
            public static ButtonStyle XLargeHyperlink => XLarge.With(
                buttonColors: ButtonColors.With(icon: new StateColors(Colors.Design3.Button.Tertiary.Icon.Inactive)),
                layout: new SimpleButtonLayout(SimpleButtonLayout.LayoutType.IconRightOfText));
            
            /// <summary>
            /// Makes the same change as XLargeHyperlink, applied to Large.
            /// </summary>
            public static ButtonStyle LargeHyperlink => Large.With(
                buttonColors: ButtonColors.With(icon: new StateColors(Colors.Design3.Button.Tertiary.Icon.Inactive)),
                layout: new SimpleButtonLayout(SimpleButtonLayout.LayoutType.IconRightOfText));
            
            /// <summary>
            /// This style takes the Tertiary colours with a Canvas background but passes no
            /// borderSize, so it does not get the border of 2 used by the rest of the family.
            /// </summary>
            public static ButtonStyle DevicesTitleBar => new ButtonStyle(
                LabelStyles.Buttons.Medium, 
                ButtonColors.With(background: new StateColors(Colors.Design3.Background.Canvas)), 
                LayoutType, 
                height: 72, inset: 28, space: 16, iconSize: 48);
        }
        
        /// <summary>
        /// Destructive offers only Large to Jumbo, with the Accent numbers and no borderSize.
        /// </summary>
        public static class Destructive
        {
            private static readonly StateColors Background = new(Colors.Design3.Button.Destructive.Background.Rest, Colors.Design3.Button.Destructive.Background.Hover);
            private static readonly StateColors Border = new(Colors.Design3.Button.Destructive.Border.Rest, Colors.Design3.Button.Destructive.Border.Hover);
            private static readonly StateColors Text = new(Colors.Design3.Button.Destructive.Text.Default);
            private static readonly StateColors Icon = new(Colors.Design3.Button.Destructive.Icon.Default);
            /// <summary>
            /// Built from the four fields above, which must stay in place before it, as in Accent.
            /// </summary>
            private static readonly ButtonColors ButtonColors = new(Background, Border, Text, Icon);
            private static readonly SimpleButtonLayout.LayoutType LayoutType = SimpleButtonLayout.LayoutType.IconLeftOfText;

            public static ButtonStyle Large => new(LabelStyles.Buttons.Large, ButtonColors, LayoutType, height: 72, inset: 40, space: 20, iconSize: 32);
            public static ButtonStyle XLarge => new(LabelStyles.Buttons.XLarge, ButtonColors, LayoutType, height: 88, inset: 40, space: 20, iconSize: 32);
            public static ButtonStyle XXLarge => new(LabelStyles.Buttons.XxLarge, ButtonColors, LayoutType, height: 96, inset: 64, space: 24, iconSize: 40);
            public static ButtonStyle Jumbo => new(LabelStyles.Buttons.Jumbo, ButtonColors, LayoutType, height: 112, inset: 64, space: 32, iconSize: 48);
        }
        
        /// <summary>
        /// On and Off share the label style, the layout and the sizes: 72 high, inset 48, space 16
        /// and icon 32. Switching a button between them therefore changes its colours and
        /// borderSize but none of those numbers.
        /// </summary>
        public static class Selectable
        {
            /// <summary>
            /// On takes the Secondary colour set with a clear border, built inline because
            /// Secondary's fields are private.
            /// </summary>
            private static readonly ButtonColors OnColors = new ButtonColors(
                new StateColors(Colors.Design3.Button.Secondary.Background.Rest, Colors.Design3.Button.Secondary.Background.Hover),
                new StateColors(Colors.Clear),
                new StateColors(Colors.Design3.Button.Secondary.Text.Default),
                new StateColors(Colors.Design3.Button.Secondary.Icon.Default)
            );
            /// <summary>
            /// Off takes the Tertiary colour set, including its Rest and Hover border colours.
            /// </summary>
            private static readonly ButtonColors OffColors = new ButtonColors(
                new StateColors(Colors.Design3.Button.Tertiary.Background.Rest, Colors.Design3.Button.Tertiary.Background.Hover),
                new StateColors(Colors.Design3.Button.Tertiary.Border.Rest, Colors.Design3.Button.Tertiary.Border.Hover),
                new StateColors(Colors.Design3.Button.Tertiary.Text.Default),
                new StateColors(Colors.Design3.Button.Tertiary.Icon.Default)
            );

            public static ButtonStyle On => new(LabelStyles.Buttons.Filter, OnColors, SimpleButtonLayout.LayoutType.IconLeftOfText, height: 72, inset: 48, space: 16, iconSize: 32);
            /// <summary>
            /// Only Off sets borderSize 2, because only the Tertiary colours have a visible
            /// border.
            /// </summary>
            public static ButtonStyle Off => new(LabelStyles.Buttons.Filter, OffColors, SimpleButtonLayout.LayoutType.IconLeftOfText, height: 72, inset: 48, space: 16, iconSize: 32, borderSize: 2);
        }

        /// <summary>
        /// Both Close styles are icon-only rounds, 72 high with a round layout of 72 and an icon of
        /// 40, and pass no label style; they differ only in background.
        /// </summary>
        public static class Close
        {
            /// <summary>
            /// Dark uses Canvas with Background Default as its second colour; its text and icon
            /// colours are the same as Light's.
            /// </summary>
            private static readonly ButtonColors ButtonColorsDark = new ButtonColors(
                new StateColors(Colors.Design3.Background.Canvas, Colors.Design3.Background.Default),
                new StateColors(Colors.Clear),
                new StateColors(Colors.Design3.Text.Default),
                new StateColors(Colors.Design3.Icon.Active)
            );
            /// <summary>
            /// Light borrows the Secondary button backgrounds.
            /// </summary>
            private static readonly ButtonColors ButtonColorsLight = new ButtonColors(
                new StateColors(Colors.Design3.Button.Secondary.Background.Rest, Colors.Design3.Button.Secondary.Background.Hover),
                new StateColors(Colors.Clear),
                new StateColors(Colors.Design3.Text.Default),
                new StateColors(Colors.Design3.Icon.Active)
            );

            public static ButtonStyle LargeDark => new(ButtonColorsDark, height: 72, iconSize: 40, layout: RoundIconLayout(72));
            public static ButtonStyle LargeLight => new(ButtonColorsLight, height: 72, iconSize: 40, layout: RoundIconLayout(72));
        }
        
        /// <summary>
        /// Background, border and text all use the Inset colour, so any label would blend into the
        /// background, and the layout type is IconOnly. The icon uses Unity's white rather than a
        /// Colors constant.
        /// </summary>
        public static ButtonStyle PageViewButton => new(
            labelStyle: LabelStyles.Buttons.Text,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Design3.Background.Inset),
                border:     new StateColors(Colors.Design3.Background.Inset),
                text:       new StateColors(Colors.Design3.Background.Inset),
                icon:       new StateColors(UnityEngine.Color.white)
            ),
            layout:  SimpleButtonLayout.LayoutType.IconOnly,
            height: 40,
            iconSize: 32
        );

        /// <summary>
        /// TextButton, TextLinkButton and TextLinkButtonBold share height 40, space 8 and icon 40,
        /// with the icon right of the text and no inset; they differ in label style and in text and
        /// icon colours.
        /// </summary>
        public static ButtonStyle TextButton => new(
            labelStyle: LabelStyles.Buttons.Text,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Clear),
                border:     new StateColors(Colors.Clear),
                text:       new StateColors(Colors.Design3.Text.Default),
                icon:       new StateColors(Colors.Design3.Icon.Active)
            ),
            layout: SimpleButtonLayout.LayoutType.IconRightOfText,
            height: 40,
            space: 8,
            iconSize: 40
        );

        /// <summary>
        /// The text uses the link Rest colour, while the icon keeps the Active colour of
        /// TextButton.
        /// </summary>
        public static ButtonStyle TextLinkButton => new(
            labelStyle: LabelStyles.Buttons.TextLink,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Clear),
                border: new StateColors(Colors.Clear),
                text: new StateColors(Colors.Design3.Link.Rest),
                icon: new StateColors(Colors.Design3.Icon.Active)
            ),
            layout: SimpleButtonLayout.LayoutType.IconRightOfText,
            height: 40,
            space: 8,
            iconSize: 40
        );
        /// <summary>
        /// Unlike TextLinkButton, the icon also takes the link Rest colour, and the label style is
        /// the bold link one.
        /// </summary>
        public static ButtonStyle TextLinkButtonBold => new(
            labelStyle: LabelStyles.Buttons.TextLinkBold,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Clear),
                border: new StateColors(Colors.Clear),
                text: new StateColors(Colors.Design3.Link.Rest),
                icon: new StateColors(Colors.Design3.Link.Rest)
            ),
            layout: SimpleButtonLayout.LayoutType.IconRightOfText,
            height: 40,
            space: 8,
            iconSize: 40
        );
        
        /// <summary>
        /// The height is the sum 24 + 40 + 8 = 72, and the same value goes to the round layout, so
        /// the button's calculated size is 72 by 72, with an icon of 48.
        /// </summary>
        public static ButtonStyle SearchBarClearIcon => new(
            new ButtonColors(
                background: new StateColors(Colors.Clear),
                border:     new StateColors(Colors.Clear),
                text:       new StateColors(Colors.Clear),
                icon:       new StateColors(Colors.Design3.Icon.Inactive)
            ),
            height: 24+40+8,
            iconSize: 24+24,
            layout: RoundIconLayout(24+40+8)
        );
        
        /// <summary>
        /// The height is 72 (24 + 40 + 8), but the round layout gets 40, so the calculated size is
        /// 40 by 40.
        /// </summary>
        public static ButtonStyle ToastCloseIcon => new(
            new ButtonColors(
                background: new StateColors(Colors.Clear),
                border: new StateColors(Colors.Clear),
                text: new StateColors(Colors.Clear),
                icon: new StateColors(Colors.Design3.Icon.Inactive)
            ),
            height: 24 + 40 + 8,
            iconSize: 40,
            layout: RoundIconLayout(40)
        );
        
        /// <summary>
        /// A 72 high dropdown on the Canvas background, with Text24Bold labels, a 40 icon right of
        /// the text, inset 24 and space 16.
        /// </summary>
        public static ButtonStyle SortDropdown => new(
            labelStyle: LabelStyles.Text24Bold,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Design3.Background.Canvas),
                border:     new StateColors(Colors.Clear),
                text:       new StateColors(Colors.Design3.Text.Default),
                icon:       new StateColors(Colors.Design3.Icon.Active)
            ),
            layout: SimpleButtonLayout.LayoutType.IconRightOfText,
            height: 72,
            inset: 24,
            space: 16,
            iconSize: 40
        );

        /// <summary>
        /// These styles pass their sizes by position. The order is height 104 (24 + 80), inset 40,
        /// space 24 and icon size 48, followed by two zeros (border size and corner radius). Inactive differs from Active only by a
        /// clear background that takes a colour on hover.
        /// </summary>
        public static class SortSettings
        {
            /// <summary>
            /// Border, text and icon are shared by Inactive and Active, so only the background is
            /// built per style.
            /// </summary>
            private static readonly StateColors Border = new(Colors.Clear);
            private static readonly StateColors Text = new(Colors.Design3.Text.Default);
            private static readonly StateColors Icon = new(Colors.Design3.Icon.Active);

            /// <summary>
            /// Keep these positional values in step with Active so that switching between the two
            /// does not resize the button.
            /// </summary>
            public static ButtonStyle Inactive => new(LabelStyles.Buttons.Text, new ButtonColors(new StateColors(Colors.Clear, Colors.Design3.Button.Secondary.Background.Rest), Border, Text, Icon), SimpleButtonLayout.LayoutType.IconLeftOfText, 24 + 80, 40, 24, 48, 0, 0);
            public static ButtonStyle Active => new(LabelStyles.Buttons.Text, new ButtonColors(new StateColors(Colors.Design3.Button.Secondary.Background.Rest), Border, Text, Icon), SimpleButtonLayout.LayoutType.IconLeftOfText, 24 + 80, 40, 24, 48, 0, 0);
        }
        
        /// <summary>
        /// Passes the same positional numbers as SortSettings, so Primary has the same height of
        /// 104, inset 40, space 24 and icon 48.
        /// </summary>
        public static class ExtendedContentMenu {
            
            private static readonly StateColors Border = new(Colors.Clear);
            /// <summary>
            /// The background is clear and takes Inset as its second colour, the same pattern as
            /// SortSettings.Inactive.
            /// </summary>
            private static readonly StateColors Background = new(Colors.Clear, Colors.Design3.Background.Inset);

            public static ButtonStyle Primary => new(LabelStyles.Buttons.Text, new ButtonColors(Background, Border, new StateColors(Colors.Design3.Text.Default), new StateColors(Colors.Design3.Icon.Active)), SimpleButtonLayout.LayoutType.IconLeftOfText, 24 + 80, 40, 24, 48, 0, 0);
        }

        /// <summary>
        /// The only style outside Notification whose text has two colours, Muted then Subtle; the
        /// icon goes from Muted to the Inactive icon colour.
        /// </summary>
        public static ButtonStyle NewsButton => new(
            labelStyle: LabelStyles.Buttons.News,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Design3.Background.Canvas),
                border: new StateColors(Colors.Clear),
                text: new StateColors(Colors.Design3.Text.Muted, Colors.Design3.Text.Subtle),
                icon: new StateColors(Colors.Design3.Text.Muted, Colors.Design3.Icon.Inactive)
            ),
            layout: SimpleButtonLayout.LayoutType.IconLeftOfText,
            height: 72,
            inset: 24,
            space: 24,
            iconSize: 32
        );
        
        /// <summary>
        /// Shares NewsButton's label style and sizes (72, 24, 24 and 32) but uses a Subtle
        /// background and single colours for text and icon.
        /// </summary>
        public static ButtonStyle CompAppDownloadButton => new(
            labelStyle: LabelStyles.Buttons.News,
            buttonColors: new ButtonColors(
                background: new StateColors(Colors.Design3.Background.Subtle),
                border: new StateColors(Colors.Clear),
                text: new StateColors(Colors.Design3.Text.Default),
                icon: new StateColors(Colors.Design3.Icon.Active)
            ),
            layout: SimpleButtonLayout.LayoutType.IconLeftOfText,
            height: 72,
            inset: 24,
            space: 24,
            iconSize: 32
        );


        /// <summary>
        /// Both styles are 32 high with no inset and a 32 icon right of the text, and both use text
        /// and icon colour pairs ending in Informative900; they differ in label style and space.
        /// </summary>
        public static class Notification
        {
            public static ButtonStyle TeaserButton => new(LabelStyles.Buttons.TeaserAction, new ButtonColors(
                new StateColors(Colors.Clear),
                new StateColors(Colors.Clear),
                new StateColors(Colors.Design3.Text.Informative, Colors.Design3.Semantic.Informative900),
                new StateColors(Colors.Design3.Icon.Informative, Colors.Design3.Semantic.Informative900)), 
                SimpleButtonLayout.LayoutType.IconRightOfText, 
                height: 32, 
                inset: 0, 
                space: 16, 
                iconSize: 32);
            
            /// <summary>
            /// Uses space 4 rather than TeaserButton's 16, with the generic Text label style.
            /// </summary>
            public static ButtonStyle ActionsExtraLinkButton => new(LabelStyles.Buttons.Text, new ButtonColors(
                    new StateColors(Colors.Clear),
                    new StateColors(Colors.Clear),
                    new StateColors(Colors.Design3.Text.Informative, Colors.Design3.Semantic.Informative900),
                    new StateColors(Colors.Design3.Icon.Informative, Colors.Design3.Semantic.Informative900)), 
                SimpleButtonLayout.LayoutType.IconRightOfText, 
                height: 32, 
                inset: 0, 
                space: 4, 
                iconSize: 32);
        }
    }
}
