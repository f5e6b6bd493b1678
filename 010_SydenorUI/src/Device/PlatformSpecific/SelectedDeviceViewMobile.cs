/*
 * Mobile selected-device view: stacks the device details vertically, hides the icon except in the
 * empty state, and adds a device info button that passes InfoView to ShowInfoAction. UpdateView
 * runs after Start and after each base toggle of the classic trainer, crank length or calibration
 * views. It activates the info button, gives InfoView to the enclosing ScanDevicesScreenMobile and
 * requests a new layout.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;

namespace Sydenor.UI.Device.PlatformSpecific
{
    public class SelectedDeviceViewMobile : SelectedDeviceViewBase
    {
        /// <summary>
        /// Set by the owner; invoked with InfoView when the info button is pressed, and skipped if
        /// unset.
        /// </summary>
        public Action<HWInfoView> ShowInfoAction;

        #region Fields

        private SimpleButton showInfoButton;

        #endregion

        #region Properties

        /// <summary>
        /// Override the base spacing; LayoutChildren uses these values.
        /// </summary>
        protected override int TopMargin => 15;
        protected override int BottomMargin => 15;
        protected override int VerticalSpace => 10;
        #endregion

        protected override void Initialize()
        {
            base.Initialize();

            // The icon starts hidden; ShowEmpty shows it only in the empty state.
            iconImage.Hidden = true;

            showInfoButton = ButtonFactory.Design3.Create(transform, "showInfoButton",
                ButtonStyles.Secondary.Large, I18n.Settings.Get("deviceInfoButton"), null, true, () =>
                {
                    ShowInfoAction?.Invoke(InfoView);
                });
        }

        protected override void Start()
        {
            base.Start();
            UpdateView();
        }

        /// <summary>
        /// Rows: name at TopMargin, then type and connection status, each VerticalSpace below the
        /// previous one. Battery shares the status row, values sit under the signal icon, and the
        /// disconnect button is pinned at BottomMargin from the bottom.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            nameLabel.Top = TopMargin;
            typeLabel.Top = nameLabel.Bottom + VerticalSpace;
            connectionStatusLabel.Top = typeLabel.Bottom + VerticalSpace;
            signalIcon.CenterY = connectionStatusLabel.CenterY;

            batteryLabel.Top = connectionStatusLabel.Top;
            batteryValueLabel.Top = signalIcon.Top;
            
            valuesView.Top = signalIcon.Bottom + VerticalSpace;

            // The info and disconnect buttons share a row, split at the horizontal center with
            // SideMargin on each side of it.
            if (ShouldShowInfoButton())
            {
                showInfoButton.Top = DisconnectButton.Top;
                showInfoButton.Right = Width * 0.5f - SideMargin;
                
                DisconnectButton.Left = Width * 0.5f + SideMargin;
            }

            DisconnectButton.Bottom = Height - BottomMargin;
        }

        #region SelectedDeviceViewBase implementation

        /// <summary>
        /// Each toggle defers to the base, then refreshes through UpdateView; the crank length and
        /// calibration overrides do the same.
        /// </summary>
        protected override void ShowClassicTrainerViews(bool show)
        {
            base.ShowClassicTrainerViews(show);

            UpdateView();
        }

        protected override void ShowCrankLengthViews(bool show)
        {
            base.ShowCrankLengthViews(show);

            UpdateView();
        }

        protected override void ShowCalibrationViews(bool show)
        {
            base.ShowCalibrationViews(show);

            UpdateView();
        }

        /// <summary>
        /// While empty, the info button is disabled and the icon is visible.
        /// </summary>
        public override void ShowEmpty(bool showEmpty = true)
        {
            base.ShowEmpty(showEmpty);
            
            showInfoButton.Active = !showEmpty;
            
            iconImage.Hidden = !showEmpty;
        }

        #endregion

        #region Private functions

        /// <summary>
        /// The null check covers calls from base toggles that happen before Initialize has created
        /// the button, and destroyed views are skipped. It requires an enclosing
        /// ScanDevicesScreenMobile to receive InfoView. It marks layout dirty so the new state gets
        /// positioned.
        /// </summary>
        private void UpdateView()
        {
            if (showInfoButton == null || IsDestroyed()) 
                return;

            if (ShouldShowInfoButton())
            {
                showInfoButton.Active = true;

                var screen = GetComponentInParent<ScanDevicesScreenMobile>();
                screen.InfoView = InfoView;
            }
            else
            {
                showInfoButton.Hidden = true;
                
                InfoView.transform.SetParent(transform);
            }

            NeedsLayoutChildren = true;
        }

        private bool ShouldShowInfoButton() => true;

        #endregion
    }
}
