/*
 * Mobile layout for a device source card. Initialize restyles the base view's labels, and
 * LayoutChildren places them at fixed pixel offsets from the card edges. Texts of varying width
 * are passed through TrimSize with fixed figures. The name, value/units and trainer setters set
 * NeedsLayoutChildren, so the next layout pass repositions labels that depend on one another, such
 * as the value placed to the left of the units.
 */
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.Training;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Device.Extensions;
using PeldaRia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Device
{
    public class DeviceSourceViewMobile : DeviceSourceViewBase
    {
        #region Overrides of DeviceSourceViewBase

        protected override void Initialize()
        {
            base.Initialize();
            typeLabel.FontSize = 24f;
            typeLabel.Alignment = TextAnchor.LowerLeft;
            nameLabel.Alignment = TextAnchor.LowerLeft;
            // Color is a struct, so the alpha change only takes effect once it is assigned back;
            // 0.1 alpha leaves the centered icon nearly transparent.
            var color = iconImage.Color;
            color.a = 0.1f;
            iconImage.Color = color;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Shared inset: 20 px margin plus the signal icon width plus 5 px. A 30 px icon gives
            // 55. It is the right inset of the units and the left inset of the type and name text.
            int valuePaddingRight = 20 + (int)signalIcon.Width + 5;

            iconImage.CenterX = Width * 0.5f;
            iconImage.CenterY = Height * 0.5f;

            // units
            unitLabel.Right = Width - valuePaddingRight;
            unitLabel.Top = 20f;
            // value
            valueLabel.Right = unitLabel.Left - 7;
            valueLabel.Top = 20f;
            // type text
            typeLabel.Left = valuePaddingRight;
            typeLabel.Top = 17f;
            // name text
            nameLabel.Left = valuePaddingRight + 2;
            nameLabel.Top = typeLabel.Bottom + 6;

            // Trainer and tire rows are positioned only when ShowTrainer is set; they stack below
            // the name with 6 and 3 px gaps.
            if (ShowTrainer)
            {
                classicTrainerLabel.Left = valuePaddingRight + 2;
                classicTrainerLabel.Top = nameLabel.Bottom + 6;

                tireSizeLabel.Left = valuePaddingRight + 20;
                tireSizeLabel.Top = classicTrainerLabel.Bottom + 3;
            }

            signalIcon.Left = 20f;
            signalIcon.Bottom = Height - 20f;

            // With the signal icon active, the status text sits to its right; otherwise it is
            // right-aligned 20 px left of the change button.
            if (signalIcon.isActiveAndEnabled)
            {
                connectionStatusLabel.Left = signalIcon.Right + 15;
            }
            else
            {
                connectionStatusLabel.Right = ChangeButton.Left - 20f;
            }

            connectionStatusLabel.CenterY = signalIcon.CenterY;

            // Width - 20 + 5 puts the button's right edge 15 px from the card's right edge, while
            // its bottom keeps the 20 px margin.
            ChangeButton.Right = Width - 20f + 5f;
            ChangeButton.Bottom = Height - 20f;
        }

        public override void SetValueUnits(string value, string units)
        {
            base.SetValueUnits(value, units);

            NeedsLayoutChildren = true;
        }

        public override void SetName(string value)
        {
            // Null becomes an empty string before trimming and relayout.
            nameLabel.Text = value ?? "";

            nameLabel.TrimSize(416f);

            NeedsLayoutChildren = true;
        }

        public override void SetSourceType(DeviceSourceType value)
        {
            base.SetSourceType(value);

            typeLabel.TrimSize(416f);
        }

        public override void SetTrainerData(Backend.Device.Trainers.ClassicTrainerParameters classicTrainer, TireSize tireSize)
        {
            base.SetTrainerData(classicTrainer, tireSize);

            classicTrainerLabel.TrimSize(225f);
            tireSizeLabel.TrimSize(200f);

            NeedsLayoutChildren = true;
        }

        #endregion
    }
}
