/*
 * Fills a training plan detail header from its view model once the header container has loaded.
 * The constructor looks up every child element by name and keeps the first child of the Tags
 * element as the template for each tag. It then registers Set as the container-loaded callback.
 * Set writes the title, description, tags, attributes and progress. The tag and progress helpers
 * clear their containers before refilling them, so a repeated Set replaces the earlier content
 * rather than adding to it.
 */
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.TrainingPlan.Content;
using static Sydenor.UI.Common.Consts.Colors;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Components;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class TrainingPlanHeader : DetailContainerScript
    {
        
        private readonly BasicRemoteImage partnerLogo;
        private readonly VisualElement tags;
        private readonly VisualTreeAsset tagAsset;
        private readonly Label title;
        private readonly AuthorElement author;
        private readonly DescriptionElement description;
        private readonly Label duration;
        private readonly Label workload;
        private readonly Label coins;
        private readonly VisualElement progress;
        private readonly VisualElement progressElements;
        private readonly Label progressDone;
        private readonly Label progressGoal;
        
        /// <summary>
        /// Chains to the one-argument constructor first, so the callback is registered and all
        /// fields are resolved before InitContainer receives the container.
        /// </summary>
        public TrainingPlanHeader(VisualElement root, DetailPageHeaderContainer<TrainingPlanHeaderViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public TrainingPlanHeader(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<TrainingPlanHeaderViewModel>>(Set);
            
            partnerLogo = root.AssertQ<BasicRemoteImage>("PartnerLogo");
            tags = root.AssertQ("Tags");
            // The Tags element must hold at least one child in the layout. Its template is kept in
            // tagAsset for cloning every tag, and Clear then removes the sample children.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();
            title = root.AssertQ<Label>("Title");
            author = new AuthorElement(root.AssertQ("Author"));

            description = new DescriptionElement(root.AssertQ("Description"));
            var attributes = root.AssertQ("Attributes");
            // Each attribute row is found by name, and its first Label holds the value text.
            duration = attributes.AssertQ("Duration").AssertQ<Label>();
            workload = attributes.AssertQ("Workload").AssertQ<Label>();
            coins = attributes.AssertQ("Coins").AssertQ<Label>();

            progress = root.AssertQ("Progress");
            progressElements = progress.AssertQ("ProgressElements");
            progressDone = progress.AssertQ<Label>("LabelDone");
            progressGoal = progress.AssertQ<Label>("LabelGoal");
        }

        private void Set(DetailPageHeaderContainer<TrainingPlanHeaderViewModel> container)
        {
            var data = container.Data;
            
            // The plan name is shown in upper case, for example "Base Endurance" becomes "BASE
            // ENDURANCE".
            title.text = container.Data.Name.ToUpper();
            description.SetText(data.Description);
            SetPartner();
            SetTags(data);
            
            author.Set(null);          
            SetAttributes(data);
            SetProgress(data);
        }
        
        private void SetPartner()
        {
            // The partner logo is always hidden here, whatever the view model holds.
            partnerLogo.SetDisplay(false);
        }

        private void SetProgress(TrainingPlanHeaderViewModel data)
        {
            // Unregistered plans hide the whole progress block and return early. Any older
            // progress children stay in place but are not displayed.
            progress.SetDisplay(data.State != TrainingPlanState.NotRegistered);
            if (data.State == TrainingPlanState.NotRegistered) return;
            progressElements.Clear();
            var goal = data.TrainingUnitsCount;
            // With no last user session, done counts as 0.
            var done = data.LastUserSession?.FinishedUnitsCount ?? 0;
            // Above 30 units, a single bar is shown instead of one element per unit. For example,
            // goal 40 and done 10 give a value of 25 on the bar's default 0 to 100 range. With
            // goal 12 and done 5, the loop below adds 12 elements and marks the first 5 with "on".
            // A goal of 0 takes this else branch, adds nothing and never divides.
            if (goal > 30)
            {
                var progressBar = new ProgressBar
                {
                    title = null,
                    value = ((float) done / goal) * 100
                };
                progressElements.Add(progressBar);
            }
            else
            {
                for (int i = 0; i < data.TrainingUnitsCount; i++)
                {
                    VisualElement progressElement = new VisualElement();
                    progressElement.AddToClassList("progress-element");
                    if(i < done)
                        progressElement.AddToClassList("on");
                    progressElements.Add(progressElement);
                }   
            }
            // Both counters are written in either branch, for example "5" and "12".
            progressDone.text = done.ToString();
            progressGoal.text = goal.ToString();
        }        

        private void SetAttributes(TrainingPlanHeaderViewModel data)
        {
            var formatter = new TrainingPlanHeaderFormatter(data);
            duration.text = formatter.Duration.GetFormattedValue();
            workload.text =  formatter.Workload.GetFormattedValue();
            // The coins row, which is the label's parent, shows only for a positive reward.
            // Duration and workload are always shown.
            if (data.CoinsForCompletion > 0)
            {
                coins.text = formatter.Coins.GetFormattedValue();
                coins.parent.SetDisplay(true);
            }
            else coins.parent.SetDisplay(false);
        }

        private void SetTags(TrainingPlanHeaderViewModel data)
        {           
            tags.Clear();

            // At most one state tag is added, and it comes before the plan's own tags. Completed
            // gets the done tag, InProgress gets the joined tag, and any other state gets none.
            if (data.State == TrainingPlanState.Completed)
                tags.Add(new Tag(
                    tagAsset.CloneTree(),
                    I18n.Get("DoneTag"),
                    Design3.NonContextual.JonquilYellow.Default,
                    Design3.Text.OnColor,
                    "Images/Vector/icon-yes-bold",
                    Design3.Text.OnColor
                ).Root);

            else if (data.State == TrainingPlanState.InProgress)
                tags.Add(new Tag(
                    tagAsset.CloneTree(),
                    I18n.Get("JoinedTag"),
                    Design3.NonContextual.Eucalyptus.Default,
                    Design3.Text.OnColor,
                    "Images/Vector/icon-yes-bold",
                    Design3.Text.OnColor
                ).Root);

            // Tags that are null or have an empty name are skipped. Each remaining tag uses the
            // canvas background and its own colour.
            foreach (var tag in data.Tags.Where(x => x != null && !string.IsNullOrEmpty(x.Name)))
                tags.Add(new Tag(
                    tagAsset.CloneTree(), 
                    tag.Name, 
                    Design3.Background.Canvas, 
                    tag.Color)
                .Root);
        }
    }
}
