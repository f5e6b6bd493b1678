/*
 * Draws the devices screen title bar: a left-aligned title, a close button on the right, and a
 * rounded container holding Bluetooth, ANT+ and Wi-Fi status indicators. Left of the container
 * sits an optional remote-controllers button that carries a small colour indicator.
 * DevicesTitleViewController, added in Awake, polls adapter states into the Set*State methods,
 * supplies the remote-controller data, and decides whether the button exists at all.
 * LayoutChildren works from right to left: it places the close button, then the container sized to
 * its active indicators, then the remote button, and finally the indicators inside the container.
 */
using Sydenor.UI.Common.Buttons;
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Title;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.StatusBar;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device
{
    public class DevicesTitleView: TitleViewBase
    {
        private const int Spacing = 8;
        
        StatusIndicatorView bluetooth;
        StatusIndicatorView antPlus;
        StatusIndicatorView wifiIndicator;
        UIView container;
        UIView remoteIndicator;
        
        public SimpleButton RemoteControllersButton { get; private set; }
        public DevicesTitleViewController Controller { get; private set; }
        
        public override int GetHeight()
        {
            // The bar is 100px tall on mobile platforms and 152px on all others.
            return global::PeldaRia.Common.Platform.IsMobile ? 100 : 152;
        }

        protected override void Awake()
        {
            base.Awake();

            // Initialize reads Controller for button support and the connected-controller count,
            // so the controller must already be attached when Initialize runs.
            Controller = AddComponent<DevicesTitleViewController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            LabelFactory.Design3.Style(titleLabel, LabelStyles.Display72, Colors.Design3.Text.Default);
            titleLabel.Label.Alignment = TextAnchor.MiddleLeft;

            // The close button created by the base class is destroyed and replaced with the large
            // dark style; the new button still calls the inherited CloseButtonAction.
            Destroy(CloseButton.gameObject);
            CloseButton = ButtonFactory.Design3.Create(transform, "CloseButton", ButtonStyles.Close.LargeDark, icon: Resources.Load<Sprite>("Images/Design3/icon-close"), action: () => {
                CloseButtonAction?.Invoke();
            });

            container = UIRect.Create<UIView>(transform, "container");
            container.BackgroundColor = Colors.Design3.Background.Canvas;
            container.Height = 72;
            container.SetCornerRadius(float.MaxValue);

            bluetooth = UIRect.Create<StatusIndicatorView>(container.transform, nameof(bluetooth));
            bluetooth.Set("Images/Design3/icon-bluetooth");

            antPlus = UIRect.Create<StatusIndicatorView>(container.transform, nameof(antPlus));
            antPlus.Set("Images/Design3/icon-ant-plus", 40);
            // When ANT+ is unsupported its indicator is inactive, so LayoutChildren leaves it out
            // of the container width and its position.
            antPlus.Active = AntDeviceAdapterFactory.AntPlusSupported;

            wifiIndicator = UIRect.Create<StatusIndicatorView>(container.transform, nameof(wifiIndicator));
            wifiIndicator.Set("Images/Design3/icon-wifi-3");

            // On platforms without remote-controller support neither the button nor
            // remoteIndicator is created, and every remote-related member then checks
            // RemoteControllersButton for null.
            if (Controller.SupportRemoteControllersButton)
            {
                RemoteControllersButton = ButtonFactory.Design3.Create(transform, nameof(RemoteControllersButton), 
                    ButtonStyles.Tertiary.DevicesTitleBar,
                    I18n.Settings.Get("remoteControllersNone").ToUpper(),
                    icon: Resources.Load<Sprite>("Images/Design3/icon-controller-small"),
                    action: () => {
                        Controller.RemoteControllersButtonAction?.Invoke();
                    });
                RemoteControllersButton.GetAnalytics().Init("devices-title-view-open-remote-controller-screen", "devices-title-view-remote-controllers-button");
                
                // The indicator is a child of the button, so the positions LayoutChildren gives it
                // are in the button's own coordinates.
                remoteIndicator = UIRect.Create<UIView>(RemoteControllersButton.transform, nameof(remoteIndicator));
                remoteIndicator.BorderWidth = 0;
                remoteIndicator.Size = new Vector2(8, 4);
                remoteIndicator.SetCornerRadius(float.MaxValue);
                remoteIndicator.BackgroundColor = Colors.Design3.NonContextual.Eucalyptus.Default;
                remoteIndicator.Active = true;
                
                SetConnectedRemoteControllersCount(Controller.ConnectedRemoteControllersCount);
            }
        }

        /// <summary>
        /// Returns early when ANT+ is unsupported, so polling never changes the hidden indicator.
        /// </summary>
        public void SetAntState(DeviceAdapterState value)
        {
            if (!AntDeviceAdapterFactory.AntPlusSupported)
            {
                return;
            }

            SetButtonByState(antPlus, value);
        }
        
        public void SetBleState(DeviceAdapterState value)
        {
            SetButtonByState(bluetooth, value);
        }
        
        public void SetWifiState(DeviceAdapterState value)
        {
            SetButtonByState(wifiIndicator, value);
        }

        public void SetRemoteControllersVisible(bool visible)
        {
            if (RemoteControllersButton != null)
            {
                RemoteControllersButton.Active = visible;
                NeedsLayoutChildren = true;
            }
        }

        /// <summary>
        /// Negative counts are clamped to 0. A count of 1 uses the singular text, while every other
        /// count, 0 included, uses the plural text with the number. The button is re-measured and
        /// the layout requested only when the text actually changes.
        /// </summary>
        public void SetConnectedRemoteControllersCount(int count)
        {
            if (RemoteControllersButton == null)
            {
                return;
            }

            count = Math.Max(0, count);
            var text = count == 1 
                ? I18n.Settings.Get("remoteControllerSingle").ToUpper() 
                : I18n.Settings.Get("remoteControllerPlural", count).ToUpper();
            if (RemoteControllersButton.Text != text)
            {
                RemoteControllersButton.Text = text;
                RemoteControllersButton.SetPreferredWidth();
                NeedsLayoutChildren = true;
            }
                
            // The indicator is green when at least one controller is connected and shows the
            // inactive icon colour otherwise.
            var color = count > 0 ? 
                Colors.Design3.NonContextual.Eucalyptus.Default : 
                Colors.Design3.Icon.Inactive;
            if (remoteIndicator.BackgroundColor != color)
            {
                remoteIndicator.BackgroundColor = color;
            }
        }

        void SetButtonByState(StatusIndicatorView indicator, DeviceAdapterState value)
        {
            switch (value)
            {
                case DeviceAdapterState.Unavailable:
                case DeviceAdapterState.NotReady:
                    indicator.DeviceStatus = IndicatorViewStatus.Disconnected;
                    break;
                case DeviceAdapterState.On:
                    indicator.DeviceStatus = IndicatorViewStatus.Connected;
                    break;
                // Any adapter state other than Unavailable, NotReady or On throws, and this
                // runs every frame from Update.
                default: throw new ArgumentOutOfRangeException("value", value, null);
            }
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            CloseButton.Right = Width - 40;
            CloseButton.CenterY = Height * 0.5f;

            // The width is 16px of padding for Bluetooth plus 8px per further active indicator;
            // with 40px indicators and all three active it is 40 + 16 + 48 + 48 = 152, which
            // matches the placements below: 8, 56, 104, ending 8px before the right edge.
            container.Width = bluetooth.Width + 16 
                + (antPlus.Active ? antPlus.Width + 8 : 0) 
                + (wifiIndicator.Active ? wifiIndicator.Width + 8 : 0);
            container.Right = CloseButton.Left - 40;
            container.CenterY = CloseButton.CenterY;

            if (RemoteControllersButton != null && RemoteControllersButton.Active)
            {
                // The button is re-measured and widened by 40px on every pass, then placed 16px
                // left of the container.
                RemoteControllersButton.SetPreferredWidth();
                RemoteControllersButton.Width += 40;
                RemoteControllersButton.Right = container.Left - 16;
                RemoteControllersButton.CenterY = container.CenterY;

                if (remoteIndicator != null)
                {
                    // The indicator is centred along the button's width, with its bottom edge 6px
                    // above the button's lower edge.
                    remoteIndicator.CenterX = RemoteControllersButton.Width * 0.5f;
                    remoteIndicator.Bottom = RemoteControllersButton.Height - 6;
                }
            }
            
            // The title's width follows its text plus 10px, and it is aligned with the container's
            // centre line rather than the bar's.
            titleLabel.Width = titleLabel.Label.Width + 10;
            titleLabel.Left = 40;
            titleLabel.CenterY = container.CenterY;

            bluetooth.Left = 8;

            var left = bluetooth.Right + Spacing;
            if (antPlus.Active)
            {
                antPlus.Left = left;
                left += antPlus.Width + Spacing;
            }

            if (wifiIndicator.Active)
            {
                wifiIndicator.Left = left;
            }

            bluetooth.CenterY = antPlus.CenterY = wifiIndicator.CenterY = container.Height * 0.5f;
        }

    }
}
