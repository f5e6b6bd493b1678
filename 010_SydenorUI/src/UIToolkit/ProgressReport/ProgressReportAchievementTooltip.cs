/*
 * Fills the tooltip's period, title and value labels from the source that the achievement item
 * stored. Each overload hides the labels that its source has no value for.
 */
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
	public class ProgressReportAchievementTooltip : UitkTemplateScript
	{
		readonly Label periodLabel;
		readonly Label titleLabel;
		readonly Label valueLabel;

		public ProgressReportAchievementTooltip(VisualElement root) : base(root)
		{
			periodLabel = root.AssertQ<Label>("Period");
			titleLabel = root.AssertQ<Label>("Title");
			valueLabel = root.AssertQ<Label>("Value");
		}

		public void Set(PersonalRecordItem record)
		{
			// Translated, then uppercased. Any period other than AllTime shows the 30-day text.
			periodLabel.text = I18n.Get(record.Period == PersonalRecordPeriod.AllTime ? "PersonalRecordScreenAllTime" : "PersonalRecordScreen30Days").ToUpper();
			titleLabel.text = record.RootName;
			valueLabel.text = PersonalRecordsHelper.FormatQuantity(record.Value, record.Type, UnitSystem);
		}

		public void Set(RouteSegmentResult segmentTrophy)
		{
			// Segment trophies put the segment name in the period label and show no value.
			periodLabel.text = segmentTrophy.Segment.Name;
			titleLabel.text = ProgressReportSegmentTrophy.GetTitle(segmentTrophy);
			valueLabel.SetDisplay(false);
		}

		public void Set(ProgressReportAchievementViewModel achievement)
		{
			// Achievements show only their title.
			periodLabel.SetDisplay(false);
			valueLabel.SetDisplay(false);
			titleLabel.text = achievement.Title;
		}
	}
}
