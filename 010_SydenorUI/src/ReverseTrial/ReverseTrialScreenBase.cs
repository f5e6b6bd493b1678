/*
 * Builds an overlay screen with a large title and description at the top, a wrapper panel holding
 * a QR code, secondary texts and a call-to-action button, and a close button below that panel.
 * Awake attaches a ReverseTrialScreenController, which the buttons call into and which fills the
 * screen through SetData, SetSecondaryData, LoadSubscriptionStage and OnSubscriptionSuccess. Each
 * of those four methods changes texts, visibility or the button action and then sets
 * NeedsLayoutChildren. LayoutChildren then places everything from the current label sizes and from
 * which elements are active. Create returns the mobile subclass on mobile platforms, and that
 * subclass overrides the margins used in layout.
 */
using PeldaRia.Utils.Threading;
#nullable enable

using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Utils;
using System;
using UnityEngine;

namespace Sydenor.UI.ReverseTrial
{
    public class ReverseTrialScreenBase : OverlayScreenWithNavigation, IScaling<DashboardScaling>, IScaling
    {
        protected const string BackgroundImagePath = "Images/Backgrounds/screen-background-half_res";
        protected const string BackgroundWrapperImagePath = "Images/Backgrounds/background-dialog";

        /// <summary>
        /// Vertical gap between the primary text block and the wrapper, and again between the
        /// wrapper and the close button.
        /// </summary>
        protected virtual float Margin => 109;
        /// <summary>
        /// Vertical gap between the primary title and the primary description.
        /// </summary>
        protected virtual float PrimaryTopMargin => 24;

        protected UIRawImage backgroundImage;
        protected UILabel primaryTitleLabel;
        protected UILabel primaryDescLabel;

        protected UIRawImage backgroundWrapper;
        protected UIRawImage qrCodeImage;
        protected UILabel secondaryTitleLabel;
        protected UILabel secondaryDescLabel;

        protected SimpleButton ctaButton;
        protected SimpleButton closeButton;

        public ReverseTrialScreenController Controller { get; private set; }

        /// <summary>
        /// Raised by EndTraining after the screen has already been closed through the close button.
        /// </summary>
        public event Action? EndTrainingClicked;

        protected override void Awake()
        {
            base.Awake();

            // Initialize reads Controller to bind the call-to-action button, so the controller
            // component has to exist before then.
            Controller = AddComponent<ReverseTrialScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Main Background
            backgroundImage = UIRect.Create<UIRawImage>(transform, nameof(backgroundImage));
            backgroundImage.Texture = Resources.Load<Texture>(BackgroundImagePath);
            backgroundImage.Alpha = 0.96f;

            // Primary Texts
            primaryTitleLabel = LabelFactory.Design3.Create(transform, nameof(primaryTitleLabel), Common.Styles.LabelStyles.Display60, Common.Consts.Colors.Design3.Text.Default);
            primaryTitleLabel.Alignment = TextAnchor.MiddleCenter;

            primaryDescLabel = LabelFactory.Design3.Create(transform, nameof(primaryDescLabel), Common.Styles.LabelStyles.Text28Bold, Common.Consts.Colors.Design3.Text.Default);
            primaryDescLabel.Alignment = TextAnchor.MiddleCenter;

            // Wrapper to hold the qr code and the secondary texts
            backgroundWrapper = UIRect.Create<UIRawImage>(transform);
            backgroundWrapper.name = nameof(backgroundWrapper);
            backgroundWrapper.Texture = Resources.Load<Texture>(BackgroundWrapperImagePath);

            // The QR image and the secondary texts are children of the wrapper, so LayoutChildren
            // positions them within the wrapper's width and height.
            qrCodeImage = UIRect.Create<UIRawImage>(backgroundWrapper.transform);
            qrCodeImage.name = nameof(qrCodeImage);

            // Secondary Texts
            secondaryTitleLabel = LabelFactory.Design3.Create(backgroundWrapper.transform, nameof(secondaryTitleLabel), Common.Styles.LabelStyles.Text32ExtraBold, Common.Consts.Colors.Design3.Text.Default, I18n.Get("ReverseTrialSecTitle"));
            secondaryTitleLabel.Alignment = TextAnchor.MiddleLeft;

            secondaryDescLabel = LabelFactory.Design3.Create(backgroundWrapper.transform, nameof(secondaryDescLabel), Common.Styles.LabelStyles.Text24Bold, Common.Consts.Colors.Design3.Text.Muted, I18n.Get("ReverseTrialSecDesc"));
            secondaryDescLabel.Alignment = TextAnchor.MiddleLeft;

            // CTA Button
            var ctaText = Platform.IsDesktop ? I18n.Get("ReverseTrialCallToAction").ToUpper() : I18n.Get("ReverseTrialAlreadyPaid").ToUpper();
            ctaButton = ButtonFactory.Design3.Create(backgroundWrapper.transform, nameof(ctaButton), ButtonStyles.Accent.XLarge, ctaText);

            ctaButton.Action = Platform.IsDesktop ? Controller.OnMyAccountButtonClick : Controller.RefreshSubscriptionButtonClick;

            // Close Button 
            closeButton = ButtonFactory.Design3.Create(transform, nameof(closeButton), ButtonStyles.Tertiary.Large, null, null, true, EndTraining);
        }

        /// <summary>
        /// The retry button hides the dialog and starts Controller.TrySendDistanceRidden without
        /// waiting for it. That method closes the screen on success and calls this method again on
        /// failure, so the dialog keeps coming back until the send succeeds or the user cancels.
        /// Cancel only hides the dialog and leaves the screen open.
        /// </summary>
        public void ShowResendRiddenDistanceDialog()
        {
            var connectivityDialog = UIRect.Create<Design3Dialog>();
            connectivityDialog.SetTitle(I18n.Get("ErrorInternetConnection"));
            connectivityDialog.AddButton(new DialogAction(I18n.General.Get("tryAgainButton"), DialogActionStyle.Default, () => {
                HideDialog(connectivityDialog);
                Controller.TrySendDistanceRidden().AsyncCall();
            }, "tryAgainButton"));
            connectivityDialog.AddCancelButton(I18n.Get("RatingCancel"), () =>
            {
                HideDialog(connectivityDialog);
            });

            ShowDialog(connectivityDialog);
        }

        /// <summary>
        /// Links every direction from each button to the other button, so any directional input
        /// switches focus between the two. The call-to-action button starts focused.
        /// </summary>
        protected override void InnerNavigation(UINavigation navigation)
        {
            var ctaButtonNode = navigation.Add(ctaButton.ButtonComponent);
            var closeButtonNode = navigation.Add(closeButton.ButtonComponent);
            navigation.Default = ctaButtonNode;

            ctaButtonNode.Down(closeButtonNode).Up(closeButtonNode).Left(closeButtonNode).Right(closeButtonNode);
            closeButtonNode.Down(ctaButtonNode).Up(ctaButtonNode).Left(ctaButtonNode).Right(ctaButtonNode);
        }

        /// <summary>
        /// The order matters here: labels are trimmed before they are positioned, the wrapper is
        /// placed from the bottom of the primary text block, and the close button is placed from
        /// the bottom of the wrapper.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            backgroundImage.Size = Size;

            // Primary Texts
            primaryTitleLabel.TrimSize();
            // The description wraps at 80% of the screen width. SetData trims with the same width
            // so the size stays consistent.
            primaryDescLabel.TrimSize(Width * 0.8f);

            // Fixed top for the title. The mobile subclass moves it to 40 after this method has
            // run.
            primaryTitleLabel.Top = 80;
            primaryTitleLabel.CenterX = Width / 2;

            primaryDescLabel.Top = primaryTitleLabel.Bottom + PrimaryTopMargin;
            primaryDescLabel.CenterX = Width / 2;

            // Wrapper and its content
            float primaryMax = primaryDescLabel.Active ? primaryDescLabel.Bottom : primaryTitleLabel.Bottom;
            backgroundWrapper.Top = primaryMax + Margin; 
            // On a 1920x1080 screen the wrapper is 960x486, centred horizontally.
            backgroundWrapper.Size = new Vector2(Width / 2f, Height * 0.45f);
            backgroundWrapper.CenterX = Width / 2;

            // The QR code is square and limited by both dimensions: for a 960x486 wrapper,
            // min(432, 437.4) gives 432.
            float qrCodeSize = Mathf.Min(backgroundWrapper.Width * 0.45f, backgroundWrapper.Height * 0.9f);
            qrCodeImage.Size = new Vector2(qrCodeSize, qrCodeSize);
            // Centres the QR code inside the left half of the wrapper; with a 960 wide wrapper and
            // a 432 code, Left is (480 - 432) / 2 = 24.
            qrCodeImage.Left = (backgroundWrapper.Width / 2 - qrCodeSize) / 2;
            qrCodeImage.CenterY = backgroundWrapper.Height / 2;

            // If the main screen has the qrCodeImage visible then the texts should have half the space.
            // If the main screen only has the secondaryTitleLabel and secondaryDescLabel then they should have all the width.
            float secondarySize = backgroundWrapper.Size.x / 2 - 48;
            if (!qrCodeImage.Active)
            {
                secondarySize = backgroundWrapper.Size.x - 48;
            }
            secondaryTitleLabel.TrimSize(secondarySize);
            secondaryDescLabel.TrimSize(secondarySize);

            // Centres the stack vertically in the wrapper: title, a 16 gap, the description, and
            // the button plus its 40 gap only when the button is active.
            float ctaButtonMargin = ctaButton.Active ? (ctaButton.Height + 40) : 0;
            secondaryTitleLabel.Top = (backgroundWrapper.Height - (secondaryTitleLabel.Height + secondaryDescLabel.Height + ctaButtonMargin + 16)) / 2;
            // Starts the texts at the middle of the wrapper, to the right of the QR code.
            secondaryTitleLabel.Left = backgroundWrapper.Width / 2;

            // Without a QR code the horizontal centring replaces the Left value set just above.
            // The description and the button below follow the same pattern.
            if (!qrCodeImage.Active)
            {
                secondaryTitleLabel.CenterX = backgroundWrapper.Width / 2;
            }

            secondaryDescLabel.Top = secondaryTitleLabel.Bottom + 16;
            secondaryDescLabel.Left = secondaryTitleLabel.Left;

            if (!qrCodeImage.Active)
            {
                secondaryDescLabel.CenterX = secondaryTitleLabel.CenterX;
            }

            // The 40 gap here matches the 40 counted in ctaButtonMargin, so the centred stack
            // includes the button.
            ctaButton.Top = secondaryDescLabel.Bottom + 40;
            ctaButton.Left = secondaryDescLabel.Left;

            if (!qrCodeImage.Active)
            {
                ctaButton.CenterX = secondaryDescLabel.CenterX;
            }

            // Close Button
            closeButton.Top = backgroundWrapper.Bottom + Margin;
            closeButton.CenterX = Width / 2;
        }

        /// <summary>
        /// Closes the screen first, so subscribers to EndTrainingClicked run after the close.
        /// </summary>
        private void EndTraining()
        {
            Close();
            EndTrainingClicked?.Invoke();
        }

        /// <summary>
        /// A null argument leaves that element unchanged, so callers can update only part of the
        /// screen; for example, the controller's Start passes only the close and qrCodeUrl
        /// arguments.
        /// </summary>
        public void SetData(string? title = null, string? desc = null, string? qrCodeUrl = null, string? close = null)
        {
            if (title != null)
            {
                primaryTitleLabel.Text = title;
                primaryTitleLabel.TrimSize();
            }

            if (desc != null)
            {
                primaryDescLabel.Text = desc;
                primaryDescLabel.TrimSize(Width * 0.8f);
            }

            if (qrCodeUrl != null)
            {
                // Generates the QR texture from the URL string each time a URL is given.
                qrCodeImage.Texture = QRCodeUtils.GetQRTexture(qrCodeUrl);
            }

            if (close != null)
            {
                closeButton.Text = close;
                closeButton.SetPreferredSize();
            }

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The labels are trimmed without a width here; LayoutChildren trims them again to the
        /// width of the wrapper's text area.
        /// </summary>
        public void SetSecondaryData(string secondaryTitle, string secondaryDesc)
        {
            secondaryTitleLabel.Text = secondaryTitle;
            secondaryTitleLabel.TrimSize();

            secondaryDescLabel.Text = secondaryDesc;
            secondaryDescLabel.TrimSize();

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Hiding the QR code and the description makes LayoutChildren centre the secondary texts
        /// across the whole wrapper and place the wrapper directly under the title. The
        /// call-to-action switches to the refresh action on every platform, including desktop.
        /// </summary>
        public void LoadSubscriptionStage()
        {
            qrCodeImage.Active = false;
            primaryDescLabel.Active = false;

            primaryTitleLabel.Text = I18n.Get("ReverseTrialSubscriptionTitle");
            primaryTitleLabel.TrimSize();

            secondaryTitleLabel.Text = I18n.Get("ReverseTrialSubscriptionNeedConfirm");
            secondaryTitleLabel.Alignment = TextAnchor.MiddleCenter;
            secondaryTitleLabel.TrimSize();

            secondaryDescLabel.Text = I18n.Get("ReverseTrialSubscriptionVisit");
            secondaryDescLabel.Alignment = TextAnchor.MiddleCenter;
            secondaryDescLabel.TrimSize();

            ButtonFactory.Design3.Style(ctaButton, ButtonStyles.Secondary.XLarge);
            ctaButton.Text = I18n.Get("ReverseTrialSubscriptionRefresh").ToUpper();
            ctaButton.Action = Controller.RefreshSubscriptionButtonClick;
            ctaButton.SetPreferredSize();

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The controller always calls LoadSubscriptionStage first. This method then replaces its
        /// texts and makes the call-to-action simply close the screen.
        /// </summary>
        public void OnSubscriptionSuccess()
        {
            secondaryTitleLabel.Text = I18n.Get("ReverseTrialSubscriptionAllSet");
            secondaryTitleLabel.TrimSize();

            secondaryDescLabel.Text = I18n.Get("ReverseTrialSubscriptionSuccess");
            secondaryDescLabel.TrimSize(backgroundWrapper.Width * 0.8f);

            ButtonFactory.Design3.Style(ctaButton, ButtonStyles.Accent.XLarge);
            ctaButton.Text = I18n.Get("ReverseTrialContinueRiding").ToUpper();
            ctaButton.Action = Close;
            ctaButton.SetPreferredSize();

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Any platform that is not mobile, desktop included, gets the base layout.
        /// </summary>
        public static ReverseTrialScreenBase Create()
        {
            if (!Platform.IsMobile)
            {
                return UIRect.Create<ReverseTrialScreenBase>();
            }
            return UIRect.Create<ReverseTrialScreenMobile>();
        }
    }
}
