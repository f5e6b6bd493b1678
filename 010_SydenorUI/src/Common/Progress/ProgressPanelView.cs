/*
 * Speech-bubble label for progress: text on a yellow background, with a 24 by 12 pointer image
 * underneath. Set updates the text and resizes the panel through TrimSize. The containing view
 * then moves the panel and calls SetPointerOffset to keep the pointer on the tracked spot.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Progress
{
    public class ProgressPanelView : UIRect
    {
        private const string PointerImagePath = "Images/Design3/Common/Progress/progress_pointer";

        private UIImage labelBackground;
        private UILabel progressLabel;
        private UIImage pointer;

        protected override void Initialize()
        {
            base.Initialize();

            labelBackground = Create<UIImage>(transform);
            labelBackground.Color = Colors.Design3.NonContextual.JonquilYellow.Default;
            
            progressLabel = LabelFactory.Design3.Create(
                labelBackground.transform, 
                "progressLabel",
                LabelStyles.Text24ExtraBold,
                Colors.Design3.Text.OnColor, 
                null
            );

            pointer = Create<UIImage>(transform, "ProgressPointer");
            pointer.Sprite = Resources.Load<Sprite>(PointerImagePath);
            pointer.Size = new Vector2(24, 12);
        }

        public void Set(string progress)
        {
            progressLabel.Text = progress;
            TrimSize();
        }

        /// <summary>
        /// The offset is how far the panel was moved to stay in bounds; the pointer moves the
        /// opposite way from the panel's center, so it keeps marking the original spot.
        /// </summary>
        public void SetPointerOffset(float offset)
        {
            pointer.CenterX = Width / 2 - offset;
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Label height is fixed at 36 and its width fitted to the text. The background adds 12 on
        /// each side and 4 above and below, and the panel adds the pointer's 12. A 100-wide label
        /// gives a 124 by 44 background and a 124 by 56 panel.
        /// </summary>
        public void TrimSize()
        {
            progressLabel.Height = 36;
            progressLabel.TrimWidth();
            
            labelBackground.Size = progressLabel.Size + new Vector2(24, 8);
            Size = labelBackground.Size + new Vector2(0, pointer.Height);
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            progressLabel.Center = labelBackground.Size / 2;

            pointer.Top = labelBackground.Bottom;
        }
    }
}
