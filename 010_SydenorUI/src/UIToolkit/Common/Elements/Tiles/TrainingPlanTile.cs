/*
 * Renders a training plan tile. Set fills the upper-cased title, the description, the background
 * image and the click, then adds tags, attributes and progress, and lastly the caption tag. Tags
 * are the view model's named tags followed by a Joined or Done status tag. Attributes are the plan
 * duration, the weekly workload in hours and, when positive, the coin reward. Progress is drawn as
 * one segment per target step up to 30 steps, and as a plain fraction for larger targets.
 */
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Translation;
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class TrainingPlanTile : Tile
    {
        /// <summary>
        /// Targets above this count are drawn as a fraction rather than as individual segments.
        /// </summary>
        public const int MaxDisplayedProgressSegments = 30;

        private readonly Label titleLabel;
        private readonly Label descriptionLabel;

        private readonly SegmentedProgress progress;

        private readonly RemoteImage image;

        public TrainingPlanTile(TileSizeType sizeType, TrainingPlanTileViewModel data = null) : this(
            UitkTileAssets.GetTrainingPlanTile(sizeType).CloneTree(),
            data)
        {
        }

        public TrainingPlanTile(VisualElement root, TrainingPlanTileViewModel data = null) : base(root)
        {
            titleLabel = root.AssertQ<Label>("TitleLabel");
            descriptionLabel = root.AssertQ<Label>("DescriptionLabel");

            progress = new SegmentedProgress(root.AssertQ("SegmentedProgress"));

            image = root.AssertQ<RemoteImage>("Image");

            if (data != null) Set(data);
        }

        public void Set(TrainingPlanTileViewModel data)
        {
            Analytics = data.Analytics;
            titleLabel.text = data.Name.ToUpper();
            descriptionLabel.SetTextOrHide(data.Description);
            // A missing URL sets Url to null.
            image.Url = data.BackgroundImageUrl?.OriginalString;

            // The ClickAction itself is never null here, so the pointer cursor shows even when
            // OnTileClickAction is absent and a click does nothing.
            ClickAction = () => { data.OnTileClickAction?.Process().AsyncCall(); };

            AddTags(data);
            AddAttributes(data);
            SetProgress(data);
            
            Root.DeactivateChildrenPicking();
            SetCaptionTag(data.ContextData?.CaptionTag);
        }

        private void AddTags(TrainingPlanTileViewModel data)
        {
            if (data.Tags == null) return;

            // Null tags and tags with empty names are skipped. Each tag's own colour is used for
            // its text, on a dark ink blue background.
            foreach (var tag in data.Tags.Where(x => !string.IsNullOrEmpty(x?.Name)))
                AddTag(tag.Name, Colors.Design3.NonContextual.DarkInkBlue.Default, tag.Color);

            // Status tags come after the data tags, so they appear last. States other than
            // InProgress and Completed add no status tag.
            if (data.State == TrainingPlanState.InProgress)
            {
                const string textJoined = "JoinedTag";

                AddTag(Backend.Translation.I18n.Get(textJoined), Colors.Design3.NonContextual.Eucalyptus.Default,
                    Colors.Design3.NonContextual.DarkInkBlue.Default, "Images/Vector/icon-yes-bold",
                    Colors.Design3.NonContextual.DarkInkBlue.Default);
            }
            else if (data.State == TrainingPlanState.Completed)
            {
                const string textDone = "DoneTag";
                AddTag(Backend.Translation.I18n.Get(textDone), Colors.Design3.NonContextual.JonquilYellow.Default,
                    Colors.Design3.NonContextual.DarkInkBlue.Default, "Images/Vector/icon-yes-bold",
                    Colors.Design3.NonContextual.DarkInkBlue.Default);
            }
        }

        private void AddAttributes(TrainingPlanTileViewModel data)
        {
            AddAttribute(new Sydenor.UI.Common.Formatting.ApiBaseFormatters.Calendar(data.ExpectedPlanDuration).GetFormattedValue(), "Images/Vector/icon-calendar");
            // Workload is passed in hours as a double; for example, 90 minutes becomes 1.5.
            AddAttribute(new Workload(data.AverageWorkloadPerWeek.TotalHours).GetFormattedValue(),
                "Images/Vector/icon-stopwatch");

            if (data.CoinsForCompletion > 0)
            {
                AddAttribute(new Coins(data.CoinsForCompletion).GetFormattedValue(),
                    "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            }
        }
        
        private void SetProgress(TrainingPlanTileViewModel plan)
        {
            // Unregistered plans and plans without progress show an empty bar with zero segments.
            if (plan.State == TrainingPlanState.NotRegistered || plan.Progress == null)
            {
                progress.SetProgress(0, 0);
            }
            else if (plan.Progress.Target <= MaxDisplayedProgressSegments)
            {
                // For example, Target 12 with Current 5 gives 12 segments with 5 filled. A Target
                // of 0 also lands here, so the fraction branch never divides by zero.
                this.progress.SetProgress(plan.Progress.Target, plan.Progress.Current);
            }
            else
            {
                // The float cast keeps the result fractional: 10 of 40 gives 0.25 instead of the
                // integer 0.
                this.progress.SetProgress((float)plan.Progress.Current / plan.Progress.Target);
            }
        }
    }
}
