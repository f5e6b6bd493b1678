/*
 * Styles an input field for workout screens with a canvas background, large bold left-aligned
 * text, a muted placeholder, a one-unit caret and a fixed height of 88.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Workout.Common
{
    public class UIWorkoutInputField : UIInputField
    {
        /// <summary>
        /// These are public so callers can switch between the normal and error border colours; this
        /// class itself only applies the default.
        /// </summary>
        public static readonly Color DefaultBorderColor = Colors.Design3.Border.Secondary;
        public static readonly Color ErrorBorderColor = Colors.Design3.NonContextual.CrimsonRed.Default;

        private const float DefaultHeight = 88f;

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Design3.Background.Canvas;

            CaretWidth = 1;

            LabelFactory.Design3.Style(Label, LabelStyles.Text32ExtraBold, Colors.Design3.Text.Default);
            Label.Alignment = TextAnchor.MiddleLeft;

            LabelFactory.Design3.Style(Placeholder, LabelStyles.Text32ExtraBold, Colors.Design3.Text.Muted);
            Placeholder.Alignment = TextAnchor.MiddleLeft;

            Insets = new Insets(40, 26, 40, 26);

            // The border colour is set once, but the border only shows while the field is
            // selected: selecting sets its width to 2, and deselecting sets it back to 0.
            BorderColor = DefaultBorderColor;
            OnSelected.AddListener((input) => { input.BorderWidth = 2; });
            OnDeselected.AddListener((input) => { input.BorderWidth = 0; });

            Height = DefaultHeight;
        }
    }
}
