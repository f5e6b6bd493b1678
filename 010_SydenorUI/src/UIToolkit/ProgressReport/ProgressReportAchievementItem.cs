/*
 * Drives one achievement tile in a progress report, filled from a personal record, a badge
 * achievement or a route segment trophy. The constructor finds the Glow, Image, RecordImage and
 * Label elements once, and each Set overload stores its source and then styles those elements and
 * Root. SetTooltip later reads the stored source back to fill a shared tooltip. Stored sources are
 * not cleared between calls, so a stored record takes precedence over anything set after it.
 */
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
	public class ProgressReportAchievementItem : UitkTemplateScript
	{
		/// <summary>
		/// USS modifier classes on Root: the spaced class comes from the constructor, the others
		/// from the Set overloads.
		/// </summary>
		const string SpacedClass = "progress-report-achievements__item--spaced";
		const string RecordClass = "progress-report-achievements__item--record";
		const string PersonalRecordClass = "progress-report-achievements__item--personal-record";
		const string HighlightedClass = "progress-report-achievements__item--highlighted";

		readonly RemoteImage glow;
		readonly RemoteImage image;
		readonly Image recordImage;
		readonly Label label;

		/// <summary>
		/// SetTooltip picks among these by null checks, in the order record, segmentTrophy,
		/// achievement.
		/// </summary>
		PersonalRecordItem record;
		ProgressReportAchievementViewModel achievement;
		RouteSegmentResult segmentTrophy;

		public ProgressReportAchievementItem(VisualElement root, bool spaced) : base(root)
		{
			// Looked up by name in the template; the Set overloads later change only their content
			// and visibility.
			glow = root.AssertQ<RemoteImage>("Glow");
			image = root.AssertQ<RemoteImage>("Image");
			recordImage = root.AssertQ<Image>("RecordImage");
			label = root.AssertQ<Label>("Label");
			
			Root.EnableInClassList(SpacedClass, spaced);
		}

		public void Set(PersonalRecordItem record)
		{
			this.record = record;

			// Only all-time records get the highlighted class. Only all-time longest-ride records
			// show RootName in the label; every other record gets null label text.
			var isAllTimeRecord = record.Period == PersonalRecordPeriod.AllTime;
			
			Root.AddToClassList(RecordClass);
			Root.AddToClassList(PersonalRecordClass);
			Root.EnableInClassList(HighlightedClass, isAllTimeRecord);
			
			label.text = isAllTimeRecord && record.Type == PersonalRecordType.LongestRide ? record.RootName : null;

			// Records show a vector icon in RecordImage instead of the remote image, with a fixed
			// blurred background texture as the glow.
			image.SetDisplay(false);
			recordImage.SetDisplay(true);
			recordImage.vectorImage = Resources.Load<VectorImage>(PersonalRecordsHelper.GetIconPath(record.Type));
            glow.SetImageSource(null, Resources.Load<Texture2D>("Images/Design3/PersonalRecords/pr-background-blur"));
		}

		public void Set(ProgressReportAchievementViewModel achievement)
		{
			this.achievement = achievement;
			// Achievements add no modifier classes; the glow and the image both get the badge URL
			// through SetImage.
			image.DefaultImage = Resources.Load<Texture2D>("Images/Design3/Tiles/image-challenge-placehoder");

			SetImage(achievement.BadgeUrl);
		}

		public void Set(RouteSegmentResult segmentTrophy)
		{
			this.segmentTrophy = segmentTrophy;
			
			// Segment trophies get the record class but neither the personal-record class nor the
			// highlighted class.
			Root.AddToClassList(RecordClass);
			
			glow.SetImageSource(null, ProgressReportSegmentTrophy.GetGlowImage(segmentTrophy));
			image.SetImageSource(null, ProgressReportSegmentTrophy.GetImage(segmentTrophy));
		}

		public void SetTooltip(ProgressReportAchievementTooltip tooltip)
		{
			// A record takes precedence, then a segment trophy; otherwise the achievement is
			// passed, even if it is null.
			if (record != null)
			{
				tooltip.Set(record);
			}
			else if (segmentTrophy != null)
			{
				tooltip.Set(segmentTrophy);
			}
			else
			{
				tooltip.Set(achievement);
			}
		}
		
		/// <summary>
		/// The glow and the main image load the same URL.
		/// </summary>
		void SetImage(string url)
		{
			glow.Url = url;
			image.Url = url;
		}
	}
}
