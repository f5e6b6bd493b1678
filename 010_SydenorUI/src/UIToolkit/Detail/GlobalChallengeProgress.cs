/*
 * Draws a global challenge progress bar: a fill, a pointer, a distance label, a goal label and one
 * badge per stage along the track. Set runs on container load and applies percentage styles.
 * PositionProgressLabel then sets the label and pointer in pixels, and reruns on every label
 * geometry change because it needs laid-out widths.
 */
namespace Sydenor.UI.UIToolkit.Detail;

using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.Backend.Utils;

public class GlobalChallengeProgress : DetailContainerScript
{
    private readonly VisualElement progressFill;
    private readonly VisualElement stageImages;
    private readonly VisualElement progressPointer;
    private readonly Label progressText;
    private readonly Label goalLabel;

    /// <summary>
    /// Fraction of the goal reached, kept in 0..1 by Set and read again by each later
    /// PositionProgressLabel call.
    /// </summary>
    private float progressValue;

    public GlobalChallengeProgress(VisualElement root, GlobalChallengeProgressContainer container) : this(root)
    {
        this.InitContainer(container);
    }

    public GlobalChallengeProgress(VisualElement root) : base(root)
    {
        RegisterContainerLoaded<GlobalChallengeProgressContainer>(Set);

        progressFill = root.AssertQ("ProgressFill");
        stageImages = root.AssertQ("StageImages");
        progressPointer = root.AssertQ("ProgressPointer");
        progressText = root.AssertQ<Label>("ProgressText");
        goalLabel = root.AssertQ<Label>("GoalLabel");

        progressText.RegisterCallback<GeometryChangedEvent>(_ => PositionProgressLabel());
    }

    private void Set(GlobalChallengeProgressContainer container)
    {
        var progress = container.Data;
        // The last stage's target is the overall goal, so Stages must not be empty or Last()
        // throws.
        var goalMeters = progress.Stages.Last().TargetMeters;

        // For example, 500 of 2000 meters gives 0.25, a 25% fill; distances past the goal clamp to
        // 1.
        progressValue = Mathf.Clamp01((float)(progress.CurrentMeters / goalMeters));
        goalLabel.text = Units.FormatDistance(goalMeters, UnitSystem);
        progressText.text = Units.FormatDistance(progress.CurrentMeters, UnitSystem);
        progressFill.style.width = Length.Percent(progressValue * 100);
        progressPointer.style.left = Length.Percent(progressValue * 100);
        PositionProgressLabel();

        stageImages.Clear();
        for (int i = 0; i < progress.Stages.Count; i++)
        {
            var stage = progress.Stages[i];
            var fraction = (float)(stage.TargetMeters / goalMeters);
            // The final stage badge is 96 px, all others 64 px.
            var iconSize = i == progress.Stages.Count - 1 ? 96 : 64;

            // Each badge is absolutely placed at its stage's share of the goal and centered by a
            // negative half-size margin; a 64 px badge at 1000 of 2000 meters gets left 50%,
            // marginLeft -32, bottom -16.
            var image = new RemoteImage
            {
                Url = stage.BadgeUrl,
                style =
                {
                    position = Position.Absolute,
                    width = iconSize,
                    height = iconSize,
                    left = Length.Percent(fraction * 100),
                    marginLeft = -iconSize / 2f,
                    bottom = 16 - iconSize / 2f
                }
            };
            stageImages.Add(image);
        }
    }

    private void PositionProgressLabel()
    {
        // Widths are zero before the first layout, so this waits for the GeometryChangedEvent
        // callback.
        if (!progressText.IsLayouted()) return;

        float textWidth = progressText.layout.width;
        float trackWidth = progressPointer.parent.layout.width;
        float fillWidth = progressValue * trackWidth;

        // Centers the label on the fill end without starting left of the track; a track of 400,
        // progress 0.25 and text width 60 give left 70.
        float left = Mathf.Max(0, fillWidth - textWidth / 2);
        progressText.style.left = left;
        // Overrides the percentage left from Set with fill width minus 12 px, floored at 0.
        progressPointer.style.left = Mathf.Max(0, fillWidth - 12);
    }
}
