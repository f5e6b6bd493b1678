/*
 * Shows a device's hardware details as a four-row, four-column grid of caption/value label pairs,
 * with each column taking a fixed fraction of the view width. Initialize creates fourteen labels,
 * reads the Layout table once, and colors cells by column parity. LayoutChildren splits the height
 * evenly across rows and places each cell at the summed width of the columns before it. A null
 * cell widens the label to its left, so the manufacturer value spans the rest of its row. Setters
 * write into the value labels, mapping null to empty, and Clear resets all of them.
 */
using System.Linq;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Device {

    public class HWInfoView : UIView {

        /// <summary>
        /// Fractions of the view width per column. The last entry is overwritten in Initialize so
        /// the four sum to 1. Because the array is static, that write is shared by every instance
        /// using this default.
        /// </summary>
        private static readonly float[] columnPercentileWidths = new float[] { 0.35f, 0.18f, 0.32f, 0.0f };
        protected virtual float[] ColumnPercentileWidths => columnPercentileWidths;

        protected UILabel manufactureLabel;
        protected UILabel manufactureValueLabel;
        protected UILabel firmwareLabel;
        protected UILabel firmwareValueLabel;
        protected UILabel softwareLabel;
        protected UILabel softwareValueLabel;
        protected UILabel hardwareLabel;
        protected UILabel hardwareValueLabel;
        protected UILabel serialLabel;
        protected UILabel serialValueLabel;
        protected UILabel modelLabel;
        protected UILabel modelValueLabel;
        protected UILabel sensorLocationLabel;
        protected UILabel sensorLocationValueLabel;

        private float labelHeight;
        protected UILabel[/* y */][/* x */] layout;

        protected virtual Color LabelColor => Colors.Design3.Text.Default;
        protected virtual Color ValueColor => Colors.Design3.Text.Muted;

        protected override void Initialize() {
            base.Initialize();
            // Column 3 takes whatever the first three leave: 1 - (0.35 + 0.18 + 0.32) = 0.15 with
            // the default widths. Any override must have at least four entries for this index.
            ColumnPercentileWidths[3] = 1.0f - ColumnPercentileWidths.Take(3).Sum();

            manufactureLabel = LabelFactory.Design3.Create(transform, "manufactureLabel", LabelStyles.Text16Bold, Colors.Design3.Text.Default, I18n.Settings.Get("deviceManufacturerNameLabel"));
            manufactureValueLabel = LabelFactory.Design3.Create(transform, "manufactureValueLabel", LabelStyles.Text16, Colors.Design3.Text.Muted);
            softwareLabel = LabelFactory.Design3.Create(transform, "softwareLabel", LabelStyles.Text16Bold, Colors.Design3.Text.Default, I18n.Settings.Get("deviceSoftwareRevisionLabel"));
            softwareValueLabel = LabelFactory.Design3.Create(transform, "softwareValueLabel", LabelStyles.Text16, Colors.Design3.Text.Muted);
            firmwareLabel = LabelFactory.Design3.Create(transform, "firmwareLabel", LabelStyles.Text16Bold, Colors.Design3.Text.Default, I18n.Settings.Get("deviceFirmwareRevisionLabel"));
            firmwareValueLabel = LabelFactory.Design3.Create(transform, "firmwareValueLabel", LabelStyles.Text16, Colors.Design3.Text.Muted);
            hardwareLabel = LabelFactory.Design3.Create(transform, "hardwareLabel", LabelStyles.Text16Bold, Colors.Design3.Text.Default, I18n.Settings.Get("deviceHardwareRevisionLabel"));
            hardwareValueLabel = LabelFactory.Design3.Create(transform, "hardwareValueLabel", LabelStyles.Text16, Colors.Design3.Text.Muted);
            serialLabel = LabelFactory.Design3.Create(transform, "serialLabel", LabelStyles.Text16Bold, Colors.Design3.Text.Default, I18n.Settings.Get("deviceSerialNumberLabel"));
            serialValueLabel = LabelFactory.Design3.Create(transform, "serialValueLabel", LabelStyles.Text16, Colors.Design3.Text.Muted);
            modelLabel = LabelFactory.Design3.Create(transform, "modelLabel", LabelStyles.Text16Bold, Colors.Design3.Text.Default, I18n.Settings.Get("deviceModelNumberLabel"));
            modelValueLabel = LabelFactory.Design3.Create(transform, "modelValueLabel", LabelStyles.Text16, Colors.Design3.Text.Muted);
            sensorLocationLabel = LabelFactory.Design3.Create(transform, "sensorLocationLabel", LabelStyles.Text16Bold, Colors.Design3.Text.Default, I18n.Settings.Get("deviceSensorLocationLabel"));
            sensorLocationValueLabel = LabelFactory.Design3.Create(transform, "sensorLocationValueLabel", LabelStyles.Text16, Colors.Design3.Text.Muted);

            // Layout builds a new array on each call, so it is read once here, after every label
            // exists. The cached table is what styling, layout and SetFontSize use.
            layout = Layout;
            for (byte y = 0; y < layout.Length; y++) {
                for (byte x = 0; x < layout[y].Length; x++) {
                    // Null cells are gaps that get spanned by the label to their left and are
                    // skipped here.
                    if (layout[y][x]) {
                        layout[y][x].Alignment = TextAnchor.MiddleLeft;
                        layout[y][x].TextComponent.lineSpacing = 1.2f;
                        // Even columns hold captions and odd columns hold values, matching the
                        // pairs in Layout. The virtual colors replace the ones given at creation,
                        // so subclasses can restyle.
                        layout[y][x].Color = (x % 2 == 0) ? LabelColor : ValueColor;
                    }
                }
            }
        }

        protected override void LayoutChildren() {
            base.LayoutChildren();
            // Every row gets an equal share of the height, e.g. 120 tall over 4 rows gives 30 per
            // row.
            labelHeight = Height / layout.Length;

            UILabel previousLabel = null;
            for (byte y = 0; y < layout.Length; y++) {
                for (byte x = 0; x < layout[y].Length; x++) {
                    if (layout[y][x]) {
                        // Tracks the last real cell in the row so that following null cells can
                        // extend it.
                        previousLabel = layout[y][x];
                        LayoutLabel(previousLabel, x, y);
                    } else if (previousLabel) {
                        // A null cell adds its column's width to the label on its left. In row 0
                        // the manufacturer value grows from 0.18 to 0.18 + 0.32 + 0.15 = 0.65 of
                        // the width. LayoutLabel resets the size on each pass, so the widening
                        // does not accumulate.
                        previousLabel.Width += ColumnPercentileWidths[x] * Width;
                    }
                }
                // Reset per row so a null at the start of a row never widens a label from the row
                // above.
                previousLabel = null;
            }
        }

        /// <summary>
        /// Rows of caption/value pairs. Nulls mark cells absorbed by the label to their left, and
        /// column indexes select widths from ColumnPercentileWidths.
        /// </summary>
        protected virtual UILabel[][] Layout => new UILabel[][] {
            new[] { manufactureLabel,   manufactureValueLabel,  null,                   null                    },
            new[] { firmwareLabel,      firmwareValueLabel,     serialLabel,            serialValueLabel        },
            new[] { softwareLabel,      softwareValueLabel,     modelLabel,             modelValueLabel         },
            new[] { hardwareLabel,      hardwareValueLabel,     sensorLocationLabel,    sensorLocationValueLabel}
        };

        /// <summary>
        /// Uses the cached table, so it needs Initialize to have run, and it only reaches labels
        /// placed in the grid.
        /// </summary>
        public void SetFontSize(int size) {
            for (byte y = 0; y < layout.Length; y++) {
                for (byte x = 0; x < layout[y].Length; x++) {
                    if (layout[y][x]) {
                        layout[y][x].FontSize = size;
                    }
                }
            }
        }

        /// <summary>
        /// Left is the sum of the preceding column fractions times the width; column 2 starts at
        /// (0.35 + 0.18) × Width = 0.53 Width. Height is the row height computed in LayoutChildren.
        /// </summary>
        private void LayoutLabel(UIRect label, byte x, byte y) {
            label.Size = new Vector2(ColumnPercentileWidths[x] * Width, labelHeight);
            label.Left = ColumnPercentileWidths.Take(x).Sum() * Width;
            label.Top = y * labelHeight;
        }

        /// <summary>
        /// Hides or shows all fourteen labels together; texts are kept, so passing false shows the
        /// previous values again.
        /// </summary>
        public virtual void ShowEmpty(bool showEmpty = true) {
            manufactureLabel.Hidden = showEmpty;
            manufactureValueLabel.Hidden = showEmpty;
            sensorLocationLabel.Hidden = showEmpty;
            sensorLocationValueLabel.Hidden = showEmpty;
            firmwareLabel.Hidden = showEmpty;
            firmwareValueLabel.Hidden = showEmpty;
            softwareLabel.Hidden = showEmpty;
            softwareValueLabel.Hidden = showEmpty;
            hardwareLabel.Hidden = showEmpty;
            hardwareValueLabel.Hidden = showEmpty;
            serialLabel.Hidden = showEmpty;
            serialValueLabel.Hidden = showEmpty;
            modelLabel.Hidden = showEmpty;
            modelValueLabel.Hidden = showEmpty;
        }

        /// <summary>
        /// Sending null through every setter empties all value labels while the captions stay.
        /// </summary>
        public void Clear() {
            SetManufacturer(null);
            SetFwRevision(null);
            SetSwRevision(null);
            SetHwRevision(null);
            SetSerial(null);
            SetModel(null);
            SetLocation(null);
        }

        public void SetManufacturer(string value) {
            manufactureValueLabel.Text = value ?? "";
        }

        public void SetFwRevision(string value) {
            firmwareValueLabel.Text = value ?? "";
        }

        public void SetSwRevision(string value) {
            softwareValueLabel.Text = value ?? "";
        }

        public void SetHwRevision(string value) {
            hardwareValueLabel.Text = value ?? "";
        }

        public void SetSerial(string value) {
            serialValueLabel.Text = value ?? "";
        }

        public void SetModel(string value) {
            modelValueLabel.Text = value ?? "";
        }

        public void SetLocation(string value) {
            sensorLocationValueLabel.Text = value ?? "";
        }
    }
}
