/*
 * Shows a hardware-information view as a modal overlay. The dialog fills its parent BaseScreen
 * with a half-transparent black backdrop and holds a rounded container with a close button at its
 * bottom. A caller hands in an HWInfoView through InfoView, which moves it into the container and
 * asks for a new layout; LayoutChildren then fits it between the container's top margin and the
 * close button. Initialize must have run before InfoView is set, because the setter parents the
 * view into the container created there. Closing only sets Hidden, so the dialog and its info view
 * stay alive for reuse.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device.PlatformSpecific
{
    public class HwInfoDialog : UIView
    {
        /// <summary>
        /// Gap in pixels kept between the container edges, the info view and the close button.
        /// </summary>
        private const int Margin = 30;

        private HWInfoView infoDialog;
        private UIView infoDialogContainer;

        public HWInfoView InfoView
        {
            get => this.infoDialog;
            set
            {
                this.infoDialog = value;
                this.infoDialog.transform.SetParent(this.infoDialogContainer.transform);
                this.NeedsLayoutChildren = true;
            }
        }

        public SimpleButton CloseButton { get; private set; }


        protected override void Initialize()
        {
            base.Initialize();

            this.BackgroundColor = Colors.Black50;

            this.infoDialogContainer = UIView.Create<UIView>(transform, nameof(infoDialogContainer));
            this.infoDialogContainer.SetCornerRadius(16);
            this.infoDialogContainer.BackgroundColor = Colors.Design3.Background.Subtle;

            this.CloseButton = ButtonFactory.Design3.Create(this.infoDialogContainer.transform, nameof(CloseButton), ButtonStyles.Accent.Large, I18n.Get(StringKeys.DevicesHWInfoCloseButton), null, true, () =>
            {
                this.Hidden = true;
            });
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Needs a BaseScreen above it in the hierarchy; the dialog copies that screen's size
            // on every layout pass.
            this.Size = GetComponentInParent<BaseScreen>().Size;
            this.Layout(0, 0, 0, 0, 0, 0, 0, 0);

            // On a 1920×1080 screen the container becomes 1344×540.
            this.infoDialogContainer.Size = new Vector2(this.Width * .7f, this.Height * .5f);
            this.infoDialogContainer.Layout(.5f,.5f,.5f,.5f,0,0,0,0);
      
            this.CloseButton.CenterX = this.infoDialogContainer.Width*.5f;
            this.CloseButton.Bottom = this.infoDialogContainer.Height - Margin;

            if (this.infoDialog)
            {
                // The info view starts 30 from the container's top-left. In a 1344-wide container
                // its width is 1284, and its height runs down to 30 above the close button's top.
                this.infoDialog.Position = (Vector2.one * Margin);

                this.infoDialog.Width = this.infoDialogContainer.Width - (Margin * 2);
                this.infoDialog.Height = this.CloseButton.Top - Margin - this.infoDialog.Top;
                this.infoDialog.SetFontSize(20);
               
                this.infoDialog.RaycastTarget = false;
                this.infoDialog.Hidden = false;
            }
        }
    }
}
