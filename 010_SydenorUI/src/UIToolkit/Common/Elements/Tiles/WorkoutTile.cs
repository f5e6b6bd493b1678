/*
 * Builds a workout tile from a size-specific template and fills it from a view model. Set applies
 * the title, completion dimming, click action, tags, attributes, partner logo and difficulty
 * gradient, draws the workout profile graph, and then sets the caption tag from the optional
 * context data. The gradient element is looked up without assertion and may be absent, which
 * SetBackgroundGradient tolerates. SetCollectionEditMode dims the profile and hides the tag row
 * while editing.
 */
using System;
using System.Linq;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.Workout.Common;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using DurationFormatter = Sydenor.UI.Common.Formatting.ApiBaseFormatters.Duration;
using Label = UnityEngine.UIElements.Label;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class WorkoutTile : Tile
    {
        private readonly Label titleLabel;
        private readonly VisualElement workoutGradient;
        private readonly WorkoutProfile workoutProfile;
        private readonly BasicRemoteImage partnerLogo;

        public WorkoutTile(TileSizeType sizeType, WorkoutTileViewModel data = null) : this(
            UitkTileAssets.GetWorkoutTile(sizeType).CloneTree(), data)
        {
        }
        
        public WorkoutTile(VisualElement root, WorkoutTileViewModel data = null)
            : base(root)
        {
            titleLabel = Root.AssertQ<Label>("TitleLabel");
            // Unlike the other parts, the gradient is optional in the template, and Q returns null
            // when it is missing.
            workoutGradient = Root.Q("BackgroundGradient");
            workoutProfile = Root.AssertQ<WorkoutProfile>("WorkoutProfile");
            partnerLogo = Root.AssertQ<BasicRemoteImage>("PartnerLogo");

            if (data != null)
            {
                Set(data);
            }
        }

        public void Set(WorkoutTileViewModel data)
        {
            Analytics = data.Analytics;
            titleLabel.text = data.Name.ToUpper();
            
            // A completed task shows the profile at quarter opacity; false or null both count as
            // not completed.
            workoutProfile.style.opacity = data.TaskCompleted is true ? 0.25f : 1f;
            
            // The action is read when the tile is clicked, not when Set runs, and a null action
            // does nothing.
            ClickAction = () =>
            {
                RemoteAppAction onTileClickAction = data.OnTileClickAction;
                if (onTileClickAction is null) return;

                onTileClickAction.Process().AsyncCall();
            };
            
            AddTags(data);
            AddAttributes(data);
            SetPartner(data.Partner);
            SetBackgroundGradient(data.Tags);

            workoutProfile.SetData(data.Segments, data.Duration);

            Root.DeactivateChildrenPicking();
            
            // A null ContextData passes null as the caption tag.
            SetCaptionTag(data.ContextData?.CaptionTag);
        }
        
        private void AddTags(WorkoutTileViewModel data)
        {
            if (data.Tags is null) return;

            // Null tags and tags with an empty name are skipped. The rest are drawn in dark ink
            // blue and the tag's own colour, with no icon.
            foreach (WorkoutTagViewModel tag in data.Tags)
            {
                if (tag is not null && !string.IsNullOrEmpty(tag.Name))
                {
                    AddTag(tag.Name,
                        Colors.Design3.NonContextual.DarkInkBlue.Default,
                        tag.GetColor(),
                        null);
                }
            }

            // The done tag comes after the content tags and uses yellow, dark ink blue and the
            // "yes" icon.
            if (data.TaskCompleted is true)
            {
                AddTag(I18n.Get("DoneTag"), 
                    Colors.Design3.NonContextual.JonquilYellow.Default, 
                    Colors.Design3.NonContextual.DarkInkBlue.Default, 
                    "Images/Vector/icon-yes-bold",
                    Colors.Design3.NonContextual.DarkInkBlue.Default);
            }
        }

        private void AddAttributes(WorkoutTileViewModel data)
        {
            // Duration
            AddAttribute(new DurationFormatter(data.Duration).GetFormattedValue(), "Images/Vector/icon-stopwatch");
            AddAttribute(new Tss(data.Tss).GetFormattedValue(), "Images/Vector/icon-tss");
            
            // Duration and TSS are always shown. Coins appear only when above zero, with the icon
            // tinted yellow.
            if (data.CoinsForCompletion > 0)
            {
                AddAttribute(new Coins(data.CoinsForCompletion).GetFormattedValue(), "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            }
        }

        private void SetPartner(PartnerViewModel partnerData)
        {
            string logoImageUrl = partnerData?.LogoImageUrl;
            // A missing partner or an empty logo URL hides the logo.
            if (!string.IsNullOrEmpty(logoImageUrl))
            {
                partnerLogo.Url = logoImageUrl;
                partnerLogo.SetDisplay(true);
            }
            else
            {
                partnerLogo.SetDisplay(false);
            }
        }
        public override void SetCollectionEditMode(bool on)
        {
            // Edit mode uses the same 0.25 opacity as a completed task.
            workoutProfile.style.opacity = on ? 0.25f : 1f;
            tags.SetDisplay(!on);
        }

        private void SetBackgroundGradient(System.Collections.Generic.IReadOnlyList<WorkoutTagViewModel> allTags)
        {
            if (allTags == null || workoutGradient == null)
            {
                return;
            }
            
            // Difficulty is chosen by the first match in the order easy, medium, hard, whatever
            // order the tags come in. If nothing matches, the tint stays as it was.
            if (allTags.Any(t => t.Slug == "easy"))
            {
                workoutGradient.style.unityBackgroundImageTintColor = Colors.Design3.Difficulty.Easy;
            }
            else if (allTags.Any(t => t.Slug == "medium"))
            {
                workoutGradient.style.unityBackgroundImageTintColor = Colors.Design3.Difficulty.Medium;
            }
            else if (allTags.Any(t => t.Slug == "hard"))
            {
                workoutGradient.style.unityBackgroundImageTintColor = Colors.Design3.Difficulty.Hard;
            }
        }
    }
}
