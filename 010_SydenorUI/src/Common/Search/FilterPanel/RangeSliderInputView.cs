/*
 * A labelled numeric input row used next to a range slider, with a title on the left, the value in
 * the middle and a unit on the right. It reports the typed text through ValueChanged when the
 * field is deselected or Enter fires with true. The "-" placeholder is hidden while the field has
 * focus and is restored afterwards. Negative numbers are turned into their absolute value as they
 * are typed.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Sydenor.UI.Common.Search.FilterPanel
{
    public class RangeSliderInputView : UIView
    {
        /// <summary>
        /// Receives the raw field text, which is not parsed; the receiver converts it.
        /// </summary>
        public UnityAction<string> ValueChanged;

        private UILabel titleLabel;
        private UILabel unitLabel;
        private UIInputField valueInput;

        /// <summary>
        /// Expression-bodied, so every access builds a new style; the placeholder color is read
        /// from it each time.
        /// </summary>
        private static InputFieldStyle InputStyle => new(
            120f,
            36f,
            Colors.Clear,
            LabelStyles.Text32ExtraBold,
            Colors.Design3.Text.Default,
            Colors.Design3.Text.Default);

        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = Colors.Design3.Background.Canvas;
            BorderColor = Colors.Design3.Border.Secondary;
            BorderWidth = 2f;
            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel",
                LabelStyles.Text24, Colors.Design3.Text.Muted);
            unitLabel = LabelFactory.Design3.Create(transform, "titleLabel",
                LabelStyles.Text24, Colors.Design3.Text.Muted);


            valueInput = InputFieldFactory.Design3.Create(transform,
                "valueInput", InputStyle, s =>
                {
                    // Example: typing "-5" rewrites the text to "5". Text that does not parse as
                    // an int is left alone.
                    if (int.TryParse(s, out var valueToString) && valueToString < 0)
                    {
                        valueInput.Text = Mathf.Abs(valueToString).ToString();
                    }
                });

            valueInput.Label.HorizontalAlignment = HorizontalAlignmentOptions.Right;
            valueInput.ContentType = TMPro.TMP_InputField.ContentType.DecimalNumber;
            // Decimal validation matches the DecimalNumber content type set on the line above, so
            // fractional values keep their decimal point.
            valueInput.InputFieldComponent.characterValidation = TMPro.TMP_InputField.CharacterValidation.Decimal;
            valueInput.Insets = Insets.zero;

            valueInput.PlaceholderText = "-";
            valueInput.Placeholder.HorizontalAlignment = HorizontalAlignmentOptions.Right;
            // Hides the placeholder while editing, and deselecting shows it again.
            valueInput.OnSelected.AddListener(_ => { valueInput.Placeholder.Color = Colors.Clear; });
            valueInput.OnDeselected.AddListener(_ => { valueInput.Placeholder.Color = InputStyle.PlaceholderColor; });
            // Leaving the field always submits, so a value is taken even without pressing Enter.
            valueInput.OnDeselected.AddListener(_ => Submit(true));
            valueInput.OnEnterPressed.AddListener(Submit);
            valueInput.OnFocusedSelectAll = true;
        }

        public void SetTitle(string titleText)
        {
            titleLabel.Text = titleText;
            titleLabel.TrimSize();
        }

        public void SetUnit(string unitText)
        {
            unitLabel.Text = unitText;
            unitLabel.TrimSize();
        }

        public void SetValue(string value)
        {
            valueInput.Text = value;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // Example: with width 500, title right at 124 and unit left at 436, the input is 246
            // wide and runs from 157 to 403. That keeps a 33 gap on each side.
            titleLabel.CenterY = unitLabel.CenterY = valueInput.CenterY = Height * 0.5f;
            titleLabel.Left = 24;
            unitLabel.Right = Width - 24;
            valueInput.Width = unitLabel.Left - titleLabel.Right - 66;
            valueInput.Right = unitLabel.Left - 33;
        }

        public Node GetNode(UINavigation navigation)
        {
            // Registers the inner TMP input field, so keyboard or controller focus lands on the
            // editable text.
            return navigation.Add(valueInput.InputFieldComponent, nameof(RangeSliderInputView));
        }

        private void Submit(bool b)
        {
            // ValueChanged fires only for a true argument, but the placeholder color is reset
            // either way.
            if (b)
            {
                ValueChanged?.Invoke(valueInput.Text);
            }

            valueInput.Placeholder.Color = InputStyle.PlaceholderColor;
        }
    }
}
