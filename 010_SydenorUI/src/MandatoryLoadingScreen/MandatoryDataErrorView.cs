/*
 * Builds the error panel for failed mandatory data loading: a title, a muted description, and quit
 * and retry buttons laid out as a centered column with the two buttons side by side. Clicks are
 * forwarded to QuitAction and RetryAction, which the owning screen assigns after creation. The
 * click lambdas read those properties at click time, so they can be set or replaced after
 * Initialize has run.
 */
using System;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.Backend.Translation;
using PeldaRia.Common;
using PeldaRia.UI;

namespace Sydenor.UI.MandatoryLoadingScreen
{
    public class MandatoryDataErrorView : UIView
    {
        private const int ButtonsSpacing = 24;

        /// <summary>
        /// Exposed so a navigation component can register the buttons as focus nodes.
        /// </summary>
        public SimpleButton QuitButton { get; private set; }
        public SimpleButton RetryButton { get; private set; }

        public Action QuitAction { get; set; }
        public Action RetryAction { get; set; }

        private UILabel titleLabel;
        private UILabel descriptionLabel;

        #region UIView

        protected override void Initialize()
        {
            base.Initialize();

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Display60, Colors.Design3.Text.Default, I18n.Other.Get("mandatoryDataSomethingWentWrong", true));
            descriptionLabel = LabelFactory.Design3.Create(transform, "descriptionLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Muted, I18n.Other.Get("mandatoryDataErrorDescription", true));

            QuitButton = ButtonFactory.Design3.Create(transform, "QuitButton", ButtonStyles.Tertiary.XLarge, I18n.Other.Get("menuQuit", true), null, true, () =>
            {
                // A click before QuitAction is assigned does nothing.
                QuitAction?.Invoke();
            });            
            RetryButton = ButtonFactory.Design3.Create(transform, "RetryButton", ButtonStyles.Secondary.XLarge, I18n.Other.Get("videoManagerRetry", true), null, true, () =>
            {
                RetryAction?.Invoke();
            });
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            titleLabel.TrimSize();
            titleLabel.CenterX = Width / 2;
            // Fixed offset from the view's top, not centered vertically.
            titleLabel.Top = 416;

            descriptionLabel.TrimSize();
            descriptionLabel.CenterX = Width / 2;
            descriptionLabel.Top = titleLabel.Bottom + 32;

            // The two buttons plus the gap are centered as one group; e.g. widths 200 and 160 give
            // 384, so in a 1920-wide view the quit button starts at 768.
            float totalButtonsWidth = QuitButton.Width + RetryButton.Width + ButtonsSpacing;
            float buttonsLeft = (Width - totalButtonsWidth) / 2;

            QuitButton.Top = descriptionLabel.Bottom + 32;
            QuitButton.Left = buttonsLeft;

            RetryButton.Top = QuitButton.Top;
            // Retry sits right of quit, 24 units apart, sharing its top.
            RetryButton.Left = QuitButton.Right + ButtonsSpacing;
        }
        
        #endregion
    }
}
