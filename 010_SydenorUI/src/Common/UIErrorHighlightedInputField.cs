/*
 * Extends an input field with an orange border and an error label. SetError turns the error state
 * on or off and re-runs layout. LayoutChildren then sizes the label using one of four modes
 * (natural size, fixed wrap width, stored rectangle re-applied, or untouched rectangle). For the
 * two trimming modes it also places the label on a chosen side of the field. Any edit to the field
 * clears an active error through the OnValueChanged listener.
 */
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common
{
    public class UIErrorHighlightedInputField : UIInputField
    {
        /// <summary>
        /// Gap kept between the field and the error label for the Left, Right and LeftBottom
        /// locations.
        /// </summary>
        private const int ErrorMessageHorizontalOffset = 15;
        
        public ErrorMessageLayout ErrorMessageLabelLayout { get; set; } = ErrorMessageLayout.Normal;

        public ErrorLocation ErrorLabelLocation { get; set; } = ErrorLocation.Bellow;

        public UILabel ErrorLabel { get; private set; }
        
        public bool HasError { get; private set; }
        
        public void SetError(bool error, string text = null)
        {
            HasError = error;
            // The border is 2 only while in error, so clearing the error also removes the
            // highlight.
            BorderWidth = error ? 2 : 0;
            ErrorLabel.Text = text;
            ErrorLabel.Hidden = !error;
            // Every mode except StaticRect gets its size zeroed here, so the LayoutChildren call
            // below re-trims the label or restores the stored rectangle. StaticRect keeps whatever
            // rectangle SetErrorLabelRectLayout gave it.
            if (ErrorMessageLabelLayout != ErrorMessageLayout.StaticRect)
                ErrorLabel.Size = Vector2.zero;
            LayoutChildren();
        }

        protected override void Initialize()
        {
            base.Initialize();
			
            ErrorLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            ErrorLabel.name = "ErrorLabel";
            ErrorLabel.Color = Colors.DarkOrange;

            BorderColor = Colors.Orange;

            // Typing into a field that shows an error clears that error. The HasError check avoids
            // a relayout on every keystroke when there is no error.
            OnValueChanged.AddListener(_ =>
            {
                if (HasError)
                    SetError(false, null);
            });

            // Starts hidden and unbordered, and with an empty HasError state.
            SetError(false, null);
        }

        public void SetErrorLabelRectLayout(Vector2 position, Vector2 size, bool dynamic)
        {
            ErrorMessageLabelLayout = dynamic ? ErrorMessageLayout.DynamicRect : ErrorMessageLayout.StaticRect;
            
            ErrorLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            ErrorLabel.VerticalOverflow = VerticalWrapMode.Overflow;
            
            // The rectangle is also stored in fields so that DynamicRect can re-apply it in
            // LayoutChildren after SetError zeroes the size.
            ErrorLabel.Size = errorLabelSize = size;
            ErrorLabel.Position = errorLabelPosition = position;
            ErrorLabel.Alignment = TextAnchor.UpperLeft;
        }

        public void SetErrorLabelTrimWidthLayout(float width, int fontSize = 16)
        {
            ErrorMessageLabelLayout = ErrorMessageLayout.TrimWidth;
            // Only the x of the stored size is used, as the wrap width for the TrimWidth case in
            // LayoutChildren.
            errorLabelSize.x = width;
            
            ErrorLabel.TrimSize(width);
            ErrorLabel.FontSize = fontSize;
            
            // Requests a relayout instead of calling LayoutChildren directly.
            NeedsLayoutChildren = true;
        }
		
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Clears the field's value-changed listeners, including the error-clearing one added
            // in Initialize.
            OnValueChanged.RemoveAllListeners();
        }
        
        private Vector2 errorLabelPosition;
        private Vector2 errorLabelSize;

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (ErrorLabel.Active)
            {
                // Both rectangle modes return before positioning, so ErrorLabelLocation applies
                // only to Normal and TrimWidth.
                switch (ErrorMessageLabelLayout)
                {
                    case ErrorMessageLayout.Normal:
                    {
                        ErrorLabel.TrimSize();
                        break;
                    }
                    case ErrorMessageLayout.TrimWidth:
                    {
                        ErrorLabel.TrimSize(errorLabelSize.x);
                        break;
                    }
                    case ErrorMessageLayout.DynamicRect:
                    {
                        // The equality checks avoid reassigning size and position when they
                        // already match the stored rectangle.
                        if (!ErrorLabel.Size.Equals(errorLabelSize))
                            ErrorLabel.Size = errorLabelSize;
                        if (!ErrorLabel.Position.Equals(errorLabelPosition))
                            ErrorLabel.Position = errorLabelPosition;
                        return;
                    }
                    case ErrorMessageLayout.StaticRect:
                        return;
                }

                switch (ErrorLabelLocation)
                {
                    case ErrorLocation.Above:
                        // Above and Bellow centre the label horizontally on the field's top or
                        // bottom edge; Right, Left and LeftBottom shift it outward by
                        // ErrorMessageHorizontalOffset afterwards.
                        ErrorLabel.Layout(0.5f, 0.0f, 0.5f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f);
                        break;
                    case ErrorLocation.Bellow:
                        ErrorLabel.Layout(0.5f, 1.0f, 0.5f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
                        break;
                    case ErrorLocation.Right:
                        ErrorLabel.Layout(1.0f, 0.5f, 0.0f, 0.5f, 0.0f, 0.0f, 0.0f, 0.0f);
                        ErrorLabel.Left += ErrorMessageHorizontalOffset;
                        break;
                    case ErrorLocation.Left:
                        ErrorLabel.Layout(0.0f, 0.5f, 1.0f, 0.5f, 0.0f, 0.0f, 0.0f, 0.0f);
                        ErrorLabel.Right -= ErrorMessageHorizontalOffset;
                        break;
                    case ErrorLocation.LeftBottom:
                        ErrorLabel.Layout(0.0f, 1.0f, 1.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f);
                        ErrorLabel.Right -= ErrorMessageHorizontalOffset;
                        break;
                    default:
                        break;
                }
            }
        }

        public enum ErrorLocation
        {
            Above = 0,
            Bellow = 1,
            Left = 2,
            Right = 3,
            LeftBottom = 4
        }

        public enum ErrorMessageLayout
        {
            Normal = 0,
            StaticRect = 1,
            DynamicRect = 2,
            TrimWidth = 3,
        }
    }
}
