/*
 * Displays a description clipped to at most two lines and becomes a button that opens the full
 * text in a DescriptionDialog when the text does not fit. SetText collapses runs of blank lines
 * and then requests a layout. LayoutChildren measures the text at the current width, switches on
 * the second line and the "show more" label and icon as needed, and sets Height to one or two line
 * heights. Text that overflows the first line continues in the second, which ends with an
 * ellipsis. Hover changes only the text colour and the icon sprite, and only while the button is
 * active.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using System;
using System.Text.RegularExpressions;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets
{
    public class SubtitleWidget : SimpleButton
    {
        private const float LineHeight = 40f;
        private const float MoreButtonInset = 24f;
        private const float MoreButtonSpacing = 8f;
        private const float IconSize = 32f;

        /// <summary>
        /// Loaded on first use and then shared by every instance.
        /// </summary>
        private static Sprite iconSprite, iconHoverSprite;
        
        private UILabel firstLine, secondLine, moreLine;
        private UIImage icon;

        /// <summary>
        /// Kept unmodified, so the dialog shows the text as it was before blank lines were
        /// collapsed.
        /// </summary>
        private string originalText;
        public string Text {
            get => originalText;
            set => SetText(value);
        }
        public bool ForceButtonActive { get; set; }
        /// <summary>
        /// True when the text needs more than two lines or a caller forces it. This value gates
        /// hover styling, the button component and the dialog.
        /// </summary>
        public bool ButtonActive => moreLine.Active || ForceButtonActive;
        
        protected override void Initialize()
        {
            base.Initialize();

            LayoutChildrenMode = LayoutChildrenModeType.Row;
            Size = new Vector2(840f, 80f);

            if (iconSprite == null) {
                iconSprite = Resources.Load<Sprite>("Images/Design3/icon-show_more_desc");
            }
            if (iconHoverSprite == null) {
                iconHoverSprite = Resources.Load<Sprite>("Images/Design3/icon-show_more_desc-hover");
            }
            
            // A no-op layout function and a fixed size function leave child placement to
            // LayoutChildren.
            ButtonLayout = new SimpleButtonLayout(
                layoutFunc: (_, __, ___) => { },
                sizeFunc: (_, __, ___) => Size
            );
            
            var hoverColors = this.HoverColors(true);
            // The background stays transparent in every state, so hover feedback comes only from
            // HoverChanged.
            hoverColors.ButtonColors = new ButtonColors(new StateColors(Colors.Clear), new StateColors(Colors.Clear), new StateColors(Colors.Clear), new StateColors(Colors.Clear));
            hoverColors.OnHoverStateChanged = HoverChanged;
            
            Action = ShowDialog;
            
            firstLine = LabelFactory.Design3.Create(transform, "firstLine", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            firstLine.Height = LineHeight;
            secondLine = LabelFactory.Design3.Create(transform, "secondLine", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            secondLine.OverflowMode = TextOverflowModes.Ellipsis;
            secondLine.Height = LineHeight;
            
            // Text that does not fit on the first line flows into the second line, which truncates
            // with an ellipsis.
            firstLine.OverflowMode = TextOverflowModes.Linked;
            firstLine.TextComponent.linkedTextComponent = secondLine.TextComponent;
            
            moreLine = LabelFactory.Design3.Create(transform, "moreLine", LabelStyles.Buttons.Text, Colors.Design3.Text.Default, I18n.Get("DetailPageShowMoreDescription"));
            moreLine.Active = false;
            
            icon = Create<UIImage>(transform, nameof(icon));
            icon.Size = new Vector2(IconSize, IconSize);
            icon.Sprite = iconSprite;
            icon.Active = false;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            firstLine.Width = Width;
            // This must run before the lines, label and icon are positioned, because it decides
            // which children are active and sets the widths they are placed by.
            UpdateTextWrapping();
            secondLine.Top = firstLine.Bottom;
            
            icon.CenterY = secondLine.CenterY;
            icon.Right = Width;
            moreLine.CenterY = secondLine.CenterY;
            // The "show more" label sits left of the right-aligned icon, with MoreButtonSpacing
            // between them.
            moreLine.Right = icon.Left - MoreButtonSpacing;
        }

        public override void SetPreferredSize() {
            NeedsLayoutChildren = true;
            this.LayoutChildrenIfNeeded();
        }
        
        private void HoverChanged(bool state)
        {
            // An inactive widget never shows hover colours, even while the pointer is over it.
            if (!ButtonActive) {
                state = false;
            }
                
            LabelFactory.Design3.Style(firstLine, LabelStyles.Text24Bold, state ? Colors.Design3.Text.Default : Colors.Design3.Text.Muted);
            LabelFactory.Design3.Style(secondLine, LabelStyles.Text24Bold, state ? Colors.Design3.Text.Default : Colors.Design3.Text.Muted);
            icon.Sprite = state ? iconHoverSprite : iconSprite;
        }

        private void SetText(string text)
        {
            originalText = text;
            firstLine.Text = RemoveLineSpaces(text);
            NeedsLayoutChildren = true;
            this.LayoutChildrenIfNeeded();
        }
        
        private void UpdateTextWrapping()
        {
            // Measures the full text wrapped at this width. With 40-unit lines, a height of 60
            // activates only the second line, while 100 also shows the more label and icon and
            // makes the widget clickable.
            var totalHeight = firstLine.GetTrimmedSize(Width).y;
            secondLine.Active = totalHeight > LineHeight;
            moreLine.Active = icon.Active = totalHeight > 2 * LineHeight;
            ButtonComponent.enabled = ButtonActive;
            // While the more label is shown, the second line is narrowed by the label, spacing,
            // icon and inset so its ellipsis ends before them.
            secondLine.Width = moreLine.Active ? Width - moreLine.Width - MoreButtonSpacing - icon.Width - MoreButtonInset : Width;
            // The result is 80 when the second line is shown and 40 otherwise.
            Height = secondLine.Active ? 2 * LineHeight : LineHeight;
        }
        
        private void ShowDialog()
        {
            // Opens the dialog only when the text overflows or the button is forced active.
            if (!ButtonActive) {
                return;
            }
            var dialog = Create<DescriptionDialog>();
            dialog.Text = Text;
            dialog.ShowDialog();
        }
        
        /// <summary>
        /// Returns null or empty input unchanged. Otherwise it replaces each run of two or more
        /// line breaks, including any whitespace between them, with a single Environment.NewLine,
        /// so paragraphs separated by a blank line become consecutive lines.
        /// </summary>
        private static string RemoveLineSpaces(string text)
        {
            if (string.IsNullOrEmpty(text)) {
                return text;
            }
            
            // Výraz pro nalezení dvou nebo více zalomení řádků (s libovolným množstvím whitespace znaků)
            var pattern = @"(?:(?:\r\n|\n|\r)\s*){2,}";
            
            // Nahradíme je jedním zalomením řádku
            return Regex.Replace(text, pattern, Environment.NewLine);
        }
    }
}
