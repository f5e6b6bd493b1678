/*
 * Shows one career sublevel row in the timeline: besides what the base level view provides, it
 * adds two right-aligned cells, days taken to complete and date gained, each a value label above
 * an upper-cased title. Initialize creates the four labels, the two setters fill them, UpdateState
 * shows or hides and colors them from the completed and current flags, and LayoutChildren
 * positions them. The setters only mark layout as needed, so positions change on the next layout
 * pass.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using I18n = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UserProfile.Career.Timeline {
    public class CareerTimelineSublevelView : BaseCareerTimelineLevelView {

        /// <summary>
        /// Starting width; LayoutChildren measures its offsets from the current Width, so the cells
        /// stay anchored to the right edge when a parent resizes the row.
        /// </summary>
        readonly static float ReferenceWidth = 1420f;

        UILabel daysToCompleteValueLabel;
        UILabel daysToCompleteTitleLabel;
        UILabel gainedDateValueLabel;
        UILabel gainedDateTitleLabel;

        /// <summary>
        /// UpdateState runs last because it reads all four labels; the White80 set here on value
        /// labels is overridden there by state.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            Width = ReferenceWidth;
            daysToCompleteValueLabel = CreateValueLabel();
            daysToCompleteValueLabel.name = "daysToCompleteValueLabel";
            daysToCompleteValueLabel.Color = Colors.Workouts.White80;
            daysToCompleteTitleLabel = CreateTitleLabel();
            daysToCompleteTitleLabel.name = "daysToCompleteTitleLabel";
            gainedDateValueLabel = CreateValueLabel();
            gainedDateValueLabel.name = "gainedDateValueLabel";
            gainedDateValueLabel.Color = Colors.Workouts.White80;
            gainedDateTitleLabel = CreateTitleLabel();
            gainedDateTitleLabel.name = "gainedDateTitleLabel";
            UpdateState();
        }

        /// <summary>
        /// Values below 1 show "&lt; 1", so 0 gives "&lt; 1" and 3 gives "3"; callers pass
        /// truncated whole days, so a 20-hour completion shows "&lt; 1". The title is looked up and
        /// upper-cased on every call.
        /// </summary>
        public void SetDaysToComplete(int days) {
            string text = days < 1 ? "< 1" : days.ToString();
            daysToCompleteValueLabel.Text = text;
            daysToCompleteTitleLabel.Text = I18n.Other.Get("careerDaysToComplete", true).ToUpper();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// FormatDate comes from the base view; the title is set together with the value, so both
        /// labels stay empty until this is called.
        /// </summary>
        public void SetGainedDate(System.DateTime dateUtc) {
            gainedDateValueLabel.Text = FormatDate(dateUtc);
            gainedDateTitleLabel.Text = I18n.Other.Get("careerGained", true).ToUpper();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Value colors: completed and current gives Jonquil, completed only gives White80, not
        /// completed gives White40, though the labels are hidden then. Title colors stay at the
        /// White40 set in CreateTitleLabel.
        /// </summary>
        protected override void UpdateState() {
            base.UpdateState();
            daysToCompleteValueLabel.Hidden = !isCompleted;
            daysToCompleteTitleLabel.Hidden = !isCompleted;
            gainedDateValueLabel.Hidden = !isCompleted;
            gainedDateTitleLabel.Hidden = !isCompleted;
            if (isCompleted) {
                if (isCurrent) {
                    daysToCompleteValueLabel.Color = Colors.Workouts.Jonquil;
                    gainedDateValueLabel.Color = Colors.Workouts.Jonquil;
                } else {
                    daysToCompleteValueLabel.Color = Colors.Workouts.White80;
                    gainedDateValueLabel.Color = Colors.Workouts.White80;
                }
            } else {
                daysToCompleteValueLabel.Color = Colors.Workouts.White40;
                gainedDateValueLabel.Color = Colors.Workouts.White40;
            }
        }

        protected override Color GetSeparatorColor() {
            return Colors.Workouts.White8;
        }

        /// <summary>
        /// Cells are placed leftward from the right edge: gained date at 48 px in, days to complete
        /// at 240, experience view ending at 520. Values sit at 37.5% of the height and titles at
        /// 62.5%, so a Height of 100 centers them at 37.5 and 62.5. TrimSize runs before Right is
        /// set, so the edge uses the fitted width.
        /// </summary>
        protected override void LayoutChildren() {
            base.LayoutChildren();
            float viewWidth = Width;

            float secondCellRight = viewWidth - 48f;
            gainedDateValueLabel.TrimSize();
            gainedDateValueLabel.Right = secondCellRight;
            gainedDateValueLabel.CenterY = 0.375f * Height;
            gainedDateTitleLabel.TrimSize();
            gainedDateTitleLabel.Right = secondCellRight;
            gainedDateTitleLabel.CenterY = 0.625f * Height;

            float firstCellRight = viewWidth - 240f;
            daysToCompleteValueLabel.TrimSize();
            daysToCompleteValueLabel.Right = firstCellRight;
            // The days cell copies the gained cell's CenterY, so both rows line up.
            daysToCompleteValueLabel.CenterY = gainedDateValueLabel.CenterY;
            daysToCompleteTitleLabel.TrimSize();
            daysToCompleteTitleLabel.Right = firstCellRight;
            daysToCompleteTitleLabel.CenterY = gainedDateTitleLabel.CenterY;

            float cellsLeft = viewWidth - 520f;
            experienceView.TrimSize();
            experienceView.Right = cellsLeft;
            experienceView.CenterY = Height / 2f;
        }

        /// <summary>
        /// Right-aligned to match the Right anchoring in LayoutChildren; text wraps across lines
        /// and is cut off vertically rather than growing the label.
        /// </summary>
        UILabel CreateTitleLabel() {
            UILabel label = LabelFactory.Design3.Create(transform, "label", LabelStyles.Text18Bold, Colors.Workouts.White40, null);
            label.HorizontalOverflow = UnityEngine.HorizontalWrapMode.Wrap;
            label.VerticalOverflow = UnityEngine.VerticalWrapMode.Truncate;
            label.Alignment = TextAnchor.MiddleRight;
            return label;
        }
    }
}
