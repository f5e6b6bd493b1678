/*
 * Lays out one device-source tile with the following parts: type and name labels, an icon with a
 * value and unit, a signal icon with connection status, and a change button. BigTile, derived from
 * Type, picks between two layouts, and SetSourceType also resizes the icon and restyles the value
 * labels for small tiles. Setters such as SetValueUnits and SetSourceType only store data and set
 * NeedsLayoutChildren, and LayoutChildren later positions everything from the current texts and
 * sizes. Initialize must run before any setter, because the setters use the labels and button it
 * creates.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Buttons;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Device
{
    public class DeviceSourceViewBase : BaseDeviceView
    {
        protected const int ValueWidth = 160;
        protected const int ValueHeight = 34;
        
        protected const int NameWidth = 416;
        
        protected UILabel valueLabel;
        protected UILabel unitLabel;

        /// <summary>
        /// Heart-rate and cycling-power tiles use the larger layout, with an 80px icon and labels
        /// at x 232; every other type gets the compact layout with a 56px icon.
        /// </summary>
        bool BigTile => Type == DeviceSourceType.HeartRate || Type == DeviceSourceType.CyclingPower;

        /// <summary>
        /// Only the view invokes this, from the change button, passing the tile's current Type so
        /// one handler can serve several tiles.
        /// </summary>
        public Action<DeviceSourceType> ChangeDeviceAction { private get; set; }

        public SimpleButton ChangeButton { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            typeLabel.Height = 38;
            typeLabel.Width = NameWidth;
            nameLabel.Width = NameWidth;

            valueLabel = LabelFactory.Design3.Create(transform, "valueLabel", LabelStyles.Text28Bold, Colors.Design3.Text.Default);
            valueLabel.Width = 80;
            valueLabel.Height = ValueHeight;
            valueLabel.Alignment = TextAnchor.MiddleRight;

            unitLabel = LabelFactory.Design3.Create(transform, "unitLabel", LabelStyles.Text28Bold, Colors.Design3.Text.Default);
            unitLabel.Width = 80;
            unitLabel.Height = ValueHeight;
            unitLabel.Alignment = TextAnchor.MiddleLeft;

            // The button starts hidden and only appears once SetConnectButton receives non-empty
            // text.
            ChangeButton = ButtonFactory.Design3.Create(transform, "ChangeButton", ButtonStyles.Secondary.Large, action: () => {
                ChangeDeviceAction?.Invoke(Type);
            });

            ChangeButton.Hidden = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            typeLabel.TrimSize(typeLabel.Width);
            nameLabel.TrimSize(nameLabel.Width);

            // Positions depend on sizes that SetSourceType and the SetValueUnits overloads change,
            // so those setters request a new layout pass instead of moving views themselves.
            iconImage.Left = BigTile ? 72 : 50;

            // The value is right-aligned and the unit left-aligned against the icon's centre line,
            // so the pair reads as one string split around it, with 2px each side here and 3px for
            // big tiles.
            valueLabel.Right = iconImage.CenterX - 2;
            unitLabel.Left = iconImage.CenterX + 2;
            
            if (BigTile)
            {
                iconImage.Top = 107;
                valueLabel.Right = iconImage.CenterX - 3;
                // For big tiles the value and unit sit 16px above the icon, whose top is fixed at
                // 107.
                valueLabel.Bottom = iconImage.Top - 16;

                unitLabel.Left = iconImage.CenterX + 3;
                unitLabel.Top = valueLabel.Top;

                typeLabel.Left = 232;
                if (string.IsNullOrEmpty(nameLabel.Text))
                {
                    typeLabel.CenterY = iconImage.CenterY;
                }
                else
                {
                    typeLabel.Top = 77;
                }

                nameLabel.Left = 232;
                nameLabel.Top = typeLabel.Bottom + 16;
            }
            else
            {
                // The value row, an 8px gap and the icon form one block that is centred
                // vertically; with the 34px value height, a 56px icon and a 200px-high tile, the
                // block is 98px tall and its top is (200 - 98) / 2 = 51.
                var valueWithIconHeight = valueLabel.Height + iconImage.Height + 8;
                var top = (Height - valueWithIconHeight) / 2;

                valueLabel.Top = top;
                unitLabel.CenterY = valueLabel.CenterY;

                // With no value text the icon is centred alone, so an empty value row leaves no
                // gap above it.
                if (valueLabel.Text.IsNullOrEmpty())
                {
                    iconImage.CenterY = Height * 0.5f;
                }
                else
                {
                    iconImage.Top = valueLabel.Bottom + 8;
                }

                typeLabel.Left = iconImage.Right + 50;
                nameLabel.Left = iconImage.Right + 50;

                // With the virtual-shifting row hidden, type and name form a pair centred on the
                // tile's midline with 4px each side, or the type alone is centred when there is no
                // name.
                if (virtualShiftingIcon.Hidden)
                {
                    if (nameLabel.Text.IsNullOrEmpty())
                    {
                        typeLabel.CenterY = Height * 0.5f;
                    }
                    else
                    {
                        var center = Height * 0.5f;
                        typeLabel.Bottom = center - 4;
                        nameLabel.Top = center + 4;
                    }
                } else
                {
                    virtualShiftingIcon.Left = nameLabel.Left;
                    virtualShiftingLabel.Left = virtualShiftingIcon.Right + 12;

                    // With the virtual-shifting row shown there are up to three rows; without a
                    // name the type sits 8px above the midline and the shifting icon 8px below it,
                    // and otherwise the name is centred with type above and icon below, 8px apart.
                    if (nameLabel.Text.IsNullOrEmpty())
                    {
                        var center = Height * 0.5f;
                        typeLabel.Bottom = center - 8;
                        virtualShiftingIcon.Top = center + 8;
                        virtualShiftingLabel.CenterY = virtualShiftingIcon.CenterY;
                    }
                    else
                    {
                        nameLabel.CenterY = Height * 0.5f;
                        typeLabel.Bottom = nameLabel.Top - 8;
                        virtualShiftingIcon.Top = nameLabel.Bottom + 8;
                        virtualShiftingLabel.CenterY = virtualShiftingIcon.CenterY;
                    }
                }
            }
            
            // Trainer and tire-size labels stack under the name label at the big-tile x of 232,
            // 16px apart, so they follow wherever the name ended up.
            if (ShowTrainer)
            {
                classicTrainerLabel.Left = 232;
                classicTrainerLabel.Top = nameLabel.Bottom + 16;
                
                tireSizeLabel.Left = 232;
                tireSizeLabel.Top = classicTrainerLabel.Bottom + 16;
            }

            ChangeButton.Right = Width - 32;
            if (BigTile)
            {
                ChangeButton.Bottom = Height - 24; // Gap between ChangeButton and Edge: 24px

                signalIcon.Left = 32; // Gap between signalIcon and Edge 32px
                signalIcon.CenterY = ChangeButton.CenterY;

                if (signalIcon.isActiveAndEnabled)
                {
                    connectionStatusLabel.Left = signalIcon.Right + 16;
                }
                else
                {
                    connectionStatusLabel.Left = 32;
                }
            }
            else
            {
                // For compact tiles the signal icon, a 16px gap and the button are centred as one
                // column; for example a 24px icon and a 48px button in a 200px tile give 88px, so
                // the icon top is 56 and the button top 96.
                var heightWithGaps = ChangeButton.Height + signalIcon.Height + 16;

                var signalIconTop = (Height - heightWithGaps) / 2;

                signalIcon.Top = signalIconTop;

                ChangeButton.Top = signalIcon.Bottom + 16;

                if (signalIcon.isActiveAndEnabled)
                {
                    // The icon and the status label are centred as a group under the button: with
                    // an 8px-wide... centre at x 300, a 100px label and a 24px icon, width is 140
                    // and the icon's left edge is at 230.
                    var width = connectionStatusLabel.Width + signalIcon.Width + 16;

                    signalIcon.Left = ChangeButton.CenterX - width / 2;
                    connectionStatusLabel.Left = signalIcon.Right + 16; // Gap between signalIcon and connectionStatusLabel 16px
                }
                else
                {
                    connectionStatusLabel.CenterX = ChangeButton.CenterX;
                }
            }

            // Both layouts keep the status label vertically aligned with the signal icon, even
            // when the icon is inactive.
            connectionStatusLabel.CenterY = signalIcon.CenterY;
        }
        
        /// <summary>
        /// Resets the tile to its empty state, with no value or unit and the change button labelled
        /// with the "AddButton" translation.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            
            SetValueUnits(null, null);
            SetConnectButton(I18n.Get("AddButton"));
        }

        /// <summary>
        /// Any status other than Connected, including null, gets the canvas background and subtle
        /// type text, so the tile reads as inactive.
        /// </summary>
        public override void SetConnectionStatus(DeviceConnectionStatus? value)
        {
            base.SetConnectionStatus(value);
            
            switch (value)
            {
                case DeviceConnectionStatus.Connected:
                    // Device connected
                    BackgroundColor = Colors.Design3.Background.Subtle;
                    typeLabel.Color = Colors.Design3.Text.Default;
                    break;
                
                default:
                    BackgroundColor = Colors.Design3.Background.Canvas;
                    typeLabel.Color = Colors.Design3.Text.Subtle;
                    break;
            }
        }

        /// <summary>
        /// A non-null array must hold at least two elements, value first and unit second; a null
        /// array clears both labels.
        /// </summary>
        public void SetValueUnits(string[] valueUnit)
        {
            SetValueUnits(valueUnit?[0] , valueUnit?[1]);
        }

        /// <summary>
        /// Null value or units become empty strings; units are upper-cased for display, so "bpm"
        /// shows as "BPM".
        /// </summary>
        public virtual void SetValueUnits(string value, string units)
        {
            valueLabel.Text = value ?? "";
            unitLabel.Text = units?.ToUpper() ?? "";

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Null or empty text hides the button; any other text shows it and resizes the label and
        /// the button to fit before the next layout.
        /// </summary>
        public void SetConnectButton(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                ChangeButton.Hidden = true;
            }
            else
            {
                ChangeButton.Hidden = false;
                ChangeButton.Text = value;
                ChangeButton.Label.TrimSize();
                ChangeButton.SetPreferredSize();
                ChangeButton.NeedsLayoutChildren = true;
            }
        }

        /// <summary>
        /// The icon is 80x80 for big tiles and 56x56 otherwise. Only compact tiles restyle value
        /// and unit to Text20Bold, so big tiles keep whatever style the labels already have.
        /// </summary>
        public override void SetSourceType(DeviceSourceType value)
        {
            base.SetSourceType(value);

            iconImage.Size = BigTile ? new Vector2(80, 80) : new Vector2(56, 56);

            if (!BigTile)
            {
                LabelFactory.Design3.Style(
                    valueLabel,
                    LabelStyles.Text20Bold.With(alignment: TextAnchor.MiddleRight),
                    Colors.Design3.Text.Default
                );
                LabelFactory.Design3.Style(unitLabel, LabelStyles.Text20Bold, Colors.Design3.Text.Default);
            }

            NeedsLayoutChildren = true;
        }
    }
}
