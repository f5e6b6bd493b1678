/*
 * Shows the training score with its colored label and waves image. When the companion status or
 * score is missing, it shows a promo button instead. Set swaps between the two views and then
 * calls UpdateInteractivity, which makes the widget focusable and clickable only while the promo
 * is displayed. Clicking the promo opens the companion app link, or a QR dialog where no external
 * browser is available.
 */
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine.UIElements;
using Toast = Sydenor.UI.UIToolkit.Toasts.Toast;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status {
    /// <summary>
    ///     Represents the training score in the RideStatusBar.
    /// </summary>
    public class StatusBarTrainingScore : StatusBarSwappableItem, IStatusBarItem {
        private readonly Button promo;

        private readonly Label score;
        private readonly Label status;
        private readonly UnityEngine.UIElements.Image waves;
        /// <summary>
        ///     Gets the visual element that can be navigated by the user.
        /// </summary>
        public VisualElement NavigableElement { get; }
        
        /// <summary>
        /// Combined with the promo's visibility in UpdateInteractivity. Both must be true for the
        /// widget to take focus or clicks.
        /// </summary>
        private bool widgetEnabled = true;

        /// <summary>
        ///     Class representing training score in the RideStatusBar.
        /// </summary>
        public StatusBarTrainingScore(VisualElement root) : base(root) {
            // Optional. Without it, the widget never becomes interactive.
            promo = root.Q<Button>("PromoButton");

            score = root.AssertQ<Label>("ScoreLabel");
            status = root.Q<Label>("StatusLabel");
            // The waves image is looked up inside the score label, not the root.
            waves = score.AssertQ<UnityEngine.UIElements.Image>("Waves");

            promo?.SetDisplay(false);

            NavigableElement = root.AssertQ<VisualElement>("TrainingScoreBackground");
            NavigableElement.Clicked(OnClicked, "statusbar/training-score");
        }

        public void Set(StatusBarContext dataContext) {
            // A null companion status or a missing score both switch the widget to the promo view.
            var compAppNeeded = !dataContext.DeviceStatusCompanion.HasValue || dataContext.TrainingScore == null;
            
            if (compAppNeeded) {
                status?.SetDisplay(false);
                score.SetDisplay(false);
                promo?.SetDisplay(true);
                UpdateInteractivity();
                return;
            }
            
            status?.SetDisplay(true);
            score.SetDisplay(true);
            promo?.SetDisplay(false);
            // Must run after the display changes, because it reads the promo's current visibility.
            UpdateInteractivity();
            
            if (status != null) {
                status.text = dataContext.TrainingScore.Label;
                status.style.color = dataContext.TrainingScore.Color;
            }

            // The waves share the score's color, matching the status label.
            waves.tintColor = dataContext.TrainingScore.Color;
            score.text = dataContext.TrainingScore.Value.ToString();
        }

        /// <summary>
        ///     Sets whether this navigation item is participating in focusable navigation.
        /// </summary>
        public override void EnableNavigation(bool enable) {
            widgetEnabled = enable;
            UpdateInteractivity();
        }

        private void OnClicked() {
            // A missing promo counts as not displayed.
            if (promo?.GetDisplay() ?? false) {
                ShowCompAppPromo();
                return;
            }

            new Toast("TrainingScore details not implemented yet", ToastStyle.Error).Show();
        }

        private void UpdateInteractivity() {
            var promoDisplay = promo?.GetDisplay() ?? false;
            
            // With navigation enabled and the promo shown, the widget is focusable and picks
            // pointer events. While the score is shown, it is neither, so clicks fall through.
            NavigableElement.focusable = widgetEnabled && promoDisplay;
            NavigableElement.pickingMode = widgetEnabled && promoDisplay ? PickingMode.Position : PickingMode.Ignore;
        }

        private void ShowCompAppPromo() {
            // Platforms that can open an external browser open the link directly. Others get a QR
            // dialog carrying the same link and a translated message.
            if (AppConfig.TargetPlatform.CanUseExternalBrowser) {
                UIUtils.OpenUrl("https://companion.example/app");
                return;
            }
            
            var dialog = QRDialog.Create(Sydenor.UI.Common.Dialog.QR.QRDialogViewModelFactory.CreateFromStringUrl("https://companion.example/app",
                    I18n.Get("QRDialogMessage", "https://companion.example/app")));
            
            // No dialog is shown when the widget has no parent screen.
            ParentScreen?.ShowDialog(dialog);
        }
    }
}
