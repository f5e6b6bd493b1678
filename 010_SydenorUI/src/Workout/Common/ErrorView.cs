/*
 * Shows an empty-state error: an illustration, a one-line message and a "try again" button,
 * stacked in a column and centred horizontally, with 24 units between items. Initialize builds all
 * three, so SetLabel, SetButtonAction and TrimSize are only valid after it has run. Callers call
 * TrimSize to fit the view to its content, or give it a larger size and let LayoutChildren centre
 * the stack vertically.
 */
namespace Sydenor.UI.Workout.Common
{
    using System;
    using Sydenor.Backend.Translation;
    using Sydenor.UI.Common.Consts;
    using Sydenor.UI.Common.Factories;
    using global::PeldaRia.UI;
    using UnityEngine;

    public class ErrorView : UIRect
    {
        private const float Spacing = 24;

        protected UIButton button;
        protected UIImage  image;
        protected UILabel  label;

        protected override void Initialize()
        {
            base.Initialize();

            image = UIRect.Create<UIImage>(transform);
            image.Sprite = Resources.Load<Sprite>("Images/Workouts/ilu-empty-state-error");
            // The sprite is drawn at half its native pixel size.
            image.Size = image.NativeSize/2;
            
            label = Sydenor.UI.Common.Factories.LabelFactory.Design3.Create(transform,
                                                                          "label",
                                                                          Sydenor.UI.Common.Styles.LabelStyles.Text20Bold,
                                                                          Sydenor.UI.Common.Consts.Colors.Design3.Text.Muted,
                                                                          I18n.Workout.Get("anErrorHasOccured"));
            // The message is not wrapped, so TrimSize sizes the label to a single line of text.
            label.HorizontalOverflow = HorizontalWrapMode.Overflow;
            label.Alignment = TextAnchor.MiddleCenter;
            label.TrimSize();
            button = Sydenor.UI.Common.Factories.ButtonFactory.Create(transform,
                                                                    I18n.General.Get("tryAgainButton"),
                                                                    null,
                                                                    ButtonSize.Plain,
                                                                    ButtonStyle.Plain);
            button.BackgroundColor = Colors.Workouts.Jonquil;
            button.SetCornerRadius(4);
            button.Label.Font = Fonts.Design3.HeadingPro.DoubleExtraBold700;
            button.Label.FontSize = 16;
            button.Label.Color = Colors.Workouts.Black;
            button.LeftInset = 16;
            button.RightInset = 16;
            button.MinWidth = 44;
            button.SetPreferredWidth();
            button.Height = 40;
        }

        /// <summary>
        /// Resizes only the label. The view keeps its size until TrimSize is called again.
        /// </summary>
        public void SetLabel(string text)
        {
            label.Text = text;
            label.TrimSize();

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Clearing the listeners first means only the latest action runs on click. The action is
        /// called directly, so a null action throws when the button is clicked.
        /// </summary>
        public void SetButtonAction(Action action)
        {
            button.OnClick.RemoveAllListeners();
            button.OnClick.AddListener(() =>
            {
                action();
            });
        }

        public void TrimSize()
        {
            Width = this.GetContentWidth();
            Height = this.GetContentHeight();
        }

        public UIButton GetButton() => button;

        private float GetContentWidth() => Mathf.Max(image.Width, label.Width, button.Width);

        /// <summary>
        /// Adds the three item heights and the two gaps. For example, 100 + 30 + 40 + 48 gives 218.
        /// </summary>
        private float GetContentHeight() =>
            image.Height +
            label.Height +
            button.Height +
            2 * Spacing;

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            image.CenterX = Width * .5f;
            // Centres the stack vertically. With content height 218 and a view height of 418, the
            // image top is 100. If the view is shorter than its content, the top is negative.
            image.Top = (Height - GetContentHeight()) / 2;
            label.CenterX = Width * .5f;
            label.Top = image.Bottom + Spacing;
            button.CenterX = Width * .5f;
            button.Top = label.Bottom + Spacing;
        }
    }
}
