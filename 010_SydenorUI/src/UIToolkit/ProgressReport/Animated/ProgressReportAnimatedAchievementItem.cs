/*
 * Drives one tile of the animated achievements strip, filled from a personal record, a route
 * segment trophy or a plain achievement with a badge URL. The constructor finds the named child
 * elements and starts the tile hidden. How it looks and moves is steered by USS classes: Reveal
 * drops the hidden class and KeepInPlace adds the in-place class. None of the Set overloads
 * removes a class that another overload adds, and the stage builds a fresh tile for each entry.
 */
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated;

public class ProgressReportAnimatedAchievementItem : UitkTemplateScript
{

    private const string AchievementClass = "progress-report-animated__achievement";
    private const string HiddenClass = "progress-report-animated__achievement--hidden";
    private const string SpacedClass = "progress-report-animated__achievement--spaced";
    private const string RecordClass = "progress-report-animated__achievement--record";
    private const string HighlightedClass = "progress-report-animated__achievement--highlighted";
    private const string TrophyClass = "progress-report-animated__achievement--trophy";
    private const string InPlaceClass = "progress-report-animated__achievement--in-place";

    private readonly RemoteImage glow;
    private readonly RemoteImage image;
    private readonly Image recordImage;
    private readonly Label periodLabel;
    private readonly Label titleLabel;
    private readonly Label valueLabel;

    public VisualElement Icon { get; }
    public VisualElement Period => periodLabel;
    public VisualElement Title => titleLabel;
    public VisualElement Value => valueLabel;
    /// <summary>
    /// The stage uses this to choose which tiles still wait for their reveal turn.
    /// </summary>
    public bool IsRevealed => !Root.ClassListContains(HiddenClass);

    /// <summary>
    /// The stage passes spaced as true for every tile except the first one in the strip.
    /// </summary>
    public ProgressReportAnimatedAchievementItem(VisualElement root, bool spaced) : base(root)
    {
        Icon = root.AssertQ("Icon");
        glow = Icon.AssertQ<RemoteImage>("Glow");
        image = root.AssertQ<RemoteImage>("Image");
        recordImage = root.AssertQ<Image>("RecordImage");
        periodLabel = root.AssertQ<Label>("Period");
        titleLabel = root.AssertQ<Label>("Title");
        valueLabel = root.AssertQ<Label>("Value");

        Root.AddToClassList(AchievementClass);
        // Each tile starts hidden so the stage can reveal tiles one by one as they scroll into
        // view.
        Root.AddToClassList(HiddenClass);
        Root.EnableInClassList(SpacedClass, spaced);
    }

    public void Set(PersonalRecordItem record)
    {
        // Any period other than AllTime gets the 30-day label and no highlight.
        var isAllTime = record.Period == PersonalRecordPeriod.AllTime;

        Root.AddToClassList(RecordClass);
        Root.EnableInClassList(HighlightedClass, isAllTime);

        periodLabel.text = I18n.Get(isAllTime ? "PersonalRecordScreenAllTime" : "PersonalRecordScreen30Days").ToUpper();
        titleLabel.text = record.RootName;
        valueLabel.text = PersonalRecordsHelper.FormatQuantity(record.Value, record.Type, UnitSystem);

        // Records show a vector icon picked by record type, so the remote image is hidden in its
        // place.
        image.SetDisplay(false);
        recordImage.SetDisplay(true);
        recordImage.vectorImage = Resources.Load<VectorImage>(PersonalRecordsHelper.GetIconPath(record.Type));

        // The glow shows one fixed blurred background for every record, not an image tied to the
        // record.
        glow.SetImageSource(null, Resources.Load<Texture2D>("Images/Design3/PersonalRecords/pr-background-blur"));
    }

    public void Set(RouteSegmentResult segmentTrophy)
    {
        Root.AddToClassList(TrophyClass);

        periodLabel.text = segmentTrophy.Segment.Name;
        titleLabel.text = ProgressReportSegmentTrophy.GetTitle(segmentTrophy);

        glow.SetImageSource(null, ProgressReportSegmentTrophy.GetGlowImage(segmentTrophy));
        image.SetImageSource(null, ProgressReportSegmentTrophy.GetImage(segmentTrophy));
    }

    /// <summary>
    /// Only the title is written here, so the period and value labels keep whatever the template
    /// holds.
    /// </summary>
    public void Set(ProgressReportAchievementViewModel achievement)
    {
        titleLabel.text = achievement.Title;

        // The placeholder is assigned before the badge URL is set on the images.
        image.DefaultImage = Resources.Load<Texture2D>("Images/Design3/Tiles/image-challenge-placehoder");
        SetImage(achievement.BadgeUrl);
    }

    public void Reveal()
    {
        Root.RemoveFromClassList(HiddenClass);
    }

    public void KeepInPlace()
    {
        Root.AddToClassList(InPlaceClass);
    }

    /// <summary>
    /// The glow and the main image load the same badge URL.
    /// </summary>
    private void SetImage(string url)
    {
        glow.Url = url;
        image.Url = url;
    }
}
