/*
 * One row of the scanned-device list: Initialize builds a source-type icon, name and manufacturer
 * labels, a signal icon and an interface badge. The data source calls the setters to fill them.
 * LayoutChildren places them left to right, centring the name alone when the manufacturer is
 * hidden, else stacking name above manufacturer. Setters that can change visibility or badge size
 * request a new layout through NeedsLayoutChildren.
 */
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using System;
using UnityEngine;

namespace Sydenor.UI.Device
{
    public class ScannedDeviceItemView : UIListViewItem
    {
        private UIImage deviceIcon { get; set; }
        private UILabel nameLabel;
        private UILabel manufacturerLabel;
        private UIImage signalIcon;
        private UIImage interfaceImageView;

        protected override void Initialize()
        {
            base.Initialize();

            // Later changed by SetSelected, which uses Clear rather than White for an unselected
            // row.
            this.BackgroundColor = Colors.White;

            deviceIcon           = Create<UIImage>(transform, "deviceIcon");
            deviceIcon.Color     = Colors.Design3.Icon.Inactive;

            nameLabel            = LabelFactory.Design3.Create(transform, "nameLabel", LabelStyles.Text28ExtraBold, Colors.Design3.Text.Default);
            nameLabel.Width      = 416;
            nameLabel.Height     = 34;
            nameLabel.Alignment  = TextAnchor.MiddleLeft;

            manufacturerLabel    = LabelFactory.Design3.Create(transform, "manufacturerLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            manufacturerLabel.Width     = 416;
            manufacturerLabel.Height    = 34;
            manufacturerLabel.Alignment = TextAnchor.MiddleLeft;

            signalIcon           = Create<UIImage>(transform, "signalIcon");
            // Stays hidden until SetSignalStrength receives a valid value.
            signalIcon.Hidden    = true;

            interfaceImageView  = Create<UIImage>(transform, "interfaceImageView");
            interfaceImageView.Color = Colors.Design3.Icon.Active;

            AddComponent<MouseOverPointer>();
        }

        /// <summary>
        /// With the row height of 152 from the data source, the centre is 76: a stacked name ends
        /// at 72 and starts at 38 (height 34), and the manufacturer runs from 80 to 114.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Left block: icon 25 in from the left edge, text 25 right of the icon.
            deviceIcon.Left        = 25;
            deviceIcon.CenterY     = Height * 0.5f;

            nameLabel.Left         = deviceIcon.Right + 25;
            // Hidden is the state last set by SetManufacturer.
            if (manufacturerLabel.Hidden)
            {
                nameLabel.CenterY      = Height * 0.5f;
            }
            else
            {
                nameLabel.Bottom       = Height * 0.5f - 4;
            }
            manufacturerLabel.Left = nameLabel.Left;
            manufacturerLabel.Top  = nameLabel.Bottom + 8;

            // Right block: badge 25 in from the right edge, signal icon 25 to its left.
            interfaceImageView.Right        = Width - 25;
            interfaceImageView.CenterY     = Height * 0.5f;

            signalIcon.Right       = interfaceImageView.Left - 25;
            signalIcon.CenterY     = Height * 0.5f;
        }

        public void SetName(string value)
        {
            // Null is shown as empty text.
            nameLabel.Text = value ?? "";
        }

        /// <summary>
        /// A null or empty value hides the label so the name is centred instead of stacked.
        /// </summary>
        public void SetManufacturer(string value)
        {
            manufacturerLabel.Text = value ?? "";

            if (string.IsNullOrEmpty(value))
            {
                // Layout is requested only when visibility actually flips; the OR keeps a request
                // already made by another setter.
                NeedsLayoutChildren |= !manufacturerLabel.Hidden;
                manufacturerLabel.Hidden = true;
            }
            else
            {
                NeedsLayoutChildren |= manufacturerLabel.Hidden;
                manufacturerLabel.Hidden = false;
            }
        }

        public void SetSignalStrength(SignalStrength signalStrength)
        {
            // An invalid strength hides the icon and leaves its old sprite in place.
            if (!SignalStrength.IsValid(signalStrength))
            {
                signalIcon.Hidden = true;
                return;
            }

            signalIcon.Hidden = false;
            signalIcon.Sprite = Utils.GetSignalStrengthSprite(signalStrength);
        }

        public void SetSourceType(DeviceSourceType value)
        {
            // The sprite path comes from the source type; the icon is always drawn at 64 by 64.
            deviceIcon.Sprite = Resources.Load<Sprite>(Utils.GetIconPath(value));
            deviceIcon.Size   = new Vector2(64, 64);
        }

        /// <summary>
        /// Picks the interface badge. Bluetooth, simulator and Wi-Fi use tinted 40 by 40 icons. ANT
        /// parses the address into a channel ID and shows a white badge per device type, falling
        /// back to the tinted ANT+ icon. Any other interface throws.
        /// </summary>
        public void SetInterface(DeviceInfo info)
        {
            switch (info.Interface)
            {
                // Unity input devices use the Bluetooth icon, the same as BLE.
                case ConnectionInterface.UnityInputDevice:
                    interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/icon-bluetooth");
                    interfaceImageView.Color  = Colors.Design3.Icon.Active;
                    interfaceImageView.Size = new Vector2(40,40);
                    break;
                case ConnectionInterface.BLE:
                    interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/icon-bluetooth");
                    interfaceImageView.Color  = Colors.Design3.Icon.Active;
                    interfaceImageView.Size = new Vector2(40,40);
                    break;
                case ConnectionInterface.Simulator:
                    interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/icon-ride-trainer");
                    interfaceImageView.Color  = Colors.Design3.Icon.Active;
                    interfaceImageView.Size = new Vector2(40,40);
                    break;
                case ConnectionInterface.WFTNP:
                    interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/icon-wifi-3");
                    interfaceImageView.Color  = Colors.Design3.Icon.Active;
                    interfaceImageView.Size = new Vector2(40,40);
                    break;
                case ConnectionInterface.ANT:
                    // The ANT device type is taken from the address string, not from the source
                    // type.
                    var channelConfiguration = AntChannelId.FromString(info.Address);
                    switch (channelConfiguration.DeviceTypeId)
                    {
                        case AntDeviceType.BikePower:
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/ANT_PWR");
                            interfaceImageView.Color  = Colors.White;
                            break;
                        case AntDeviceType.FitnessEquipment:
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/ANT_FE-C");
                            interfaceImageView.Color  = Colors.White;
                            break;
                        case AntDeviceType.HeartRate:
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/ANT_HR");
                            interfaceImageView.Color  = Colors.White;
                            break;
                        case AntDeviceType.SpeedAndCadence:
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/ANT_SC");
                            interfaceImageView.Color  = Colors.White;
                            break;
                        case AntDeviceType.CadenceOnly:
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/ANT_CAD");
                            interfaceImageView.Color  = Colors.White;
                            break;
                        case AntDeviceType.SpeedOnly:
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/ANT_SPD");
                            interfaceImageView.Color  = Colors.White;
                            break;
                        case AntDeviceType.StrideSpeedAndDistance:
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/ANT_FSPD");
                            interfaceImageView.Color  = Colors.White;
                            break;
                        case AntDeviceType.PowerBeam:
                        case AntDeviceType.RemoteControl:
                        case AntDeviceType.Hub:
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/icon-ant-plus");
                            interfaceImageView.Color  = Colors.Design3.Icon.Active;
                            break;
                        default:
                            // The warning is keyed by device type and written only when OncePerApp
                            // returns a logger.
                            log.OncePerApp(nameof(ScannedDeviceItemView) + ".UnknownConnectionInterface", channelConfiguration.DeviceTypeId)
                                ?.Warn("Unknown ANT device type: {DeviceType}", channelConfiguration.DeviceTypeId);
                            interfaceImageView.Sprite = Resources.Load<Sprite>("Images/Design3/icon-ant-plus");
                            interfaceImageView.Color  = Colors.Design3.Icon.Active;
                            break;
                    }
                    // ANT badges are sized at half their native sprite size rather than a fixed 40
                    // by 40.
                    interfaceImageView.Size = interfaceImageView.NativeSize * 0.5f;
                    break;
                
                default:
                    // An interface without a case throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException(nameof(info.Interface), info.Interface, null);
            }

            // Set every time, because the badge's sprite and size may have changed.
            NeedsLayoutChildren = true;
        }

        public void SetSelected(bool selected = true)
        {
            this.BackgroundColor = selected ? Colors.Design3.Background.Subtle : Colors.Clear;
        }
    }
}
