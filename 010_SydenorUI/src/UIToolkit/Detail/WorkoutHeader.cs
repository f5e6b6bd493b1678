/*
 * Fills a workout detail page header from a loaded header container. The constructor looks up all
 * child elements and registers `Set` as the handler for when the container has loaded. The
 * overload that takes a container also initialises it. `Set` fills in the partner logo, rebuilds
 * the tag row, and sets the title, author and description. It then writes the duration, TSS and
 * coins values produced by `WorkoutHeaderFormatter`, hiding the TSS and coins entries when their
 * values are not positive.
 */
using System.Linq;
using SoldeTia.Bff.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Collection;
using Sydenor.UI.UIToolkit.Detail.Components;
using Sydenor.UI.Workout.Common;
using Sydenor.UI.Workout.Content;
using Sydenor.UI.Common.Consts;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class WorkoutHeader : DetailContainerScript
    {
        readonly BasicRemoteImage partnerLogo;
        readonly VisualElement tags;
        readonly VisualTreeAsset tagAsset;
        readonly Label title;
        readonly AuthorElement author;
        readonly DescriptionElement description;
        readonly Label duration;
        readonly Label tss;
        readonly Label coins;

        public WorkoutHeader(VisualElement root, DetailPageHeaderContainer<WorkoutHeaderViewModel> container)
            : this(root)
        {
            // Chaining to `this(root)` means the fields and the loaded handler exist before the
            // container is initialised and `Set` can be called.
            InitContainer(container);
        }

        public WorkoutHeader(VisualElement root)
            : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<WorkoutHeaderViewModel>>(Set);
            partnerLogo = root.AssertQ<BasicRemoteImage>("PartnerLogo");
            tags = root.AssertQ("Tags");
            // The first child in the markup serves as the template for every tag, so `Tags` must
            // contain at least one child before it is cleared.
            tagAsset = tags[0].GetTemplate();
            tags.Clear(); // remove zero row

            title = root.AssertQ<Label>("Title");
            author = new AuthorElement(root.AssertQ("Author"));
            description = new DescriptionElement(root.AssertQ("Description"));
            var attributes = root.AssertQ("Attributes");
            duration = attributes.AssertQ("Duration").AssertQ<Label>();
            tss = attributes.AssertQ("Tss").AssertQ<Label>();
            coins = attributes.AssertQ("Coins").AssertQ<Label>();
        }

        void Set(DetailPageHeaderContainer<WorkoutHeaderViewModel> container)
        {
            var data = container.Data;

            //partner
            if (data.Partner == null)
                partnerLogo.SetDisplay(false);
            else
            {
                partnerLogo.SetDisplay(true);
                partnerLogo.Url = data.Partner.LogoImageUrl;
            }

            //tags
            tags.Clear();
            // `x?.Name` lets null entries pass the filter check, so both null tags and tags with
            // empty names are skipped.
            foreach (var item in data.Tags.Where(x => !string.IsNullOrEmpty(x?.Name)))
            {
                // Each tag uses the design canvas colour as its background plus the tag's own
                // colour from `GetColor`.
                var tag = new Tag(tagAsset.CloneTree(), item.Name, Colors.Design3.Background.Canvas, item.GetColor());
                tags.Add(tag.Root);
            }

            //others
            title.text = container.Data.Name.ToUpper();
            author.Set(data.CreatedBy, false);
            description.SetText(data.Description);

            //attributes
            WorkoutHeaderFormatter formatter = new WorkoutHeaderFormatter(data);
            duration.text = formatter.Duration.GetFormattedValue();
            tss.text = formatter.Tss.GetFormattedValue();
            // The label's parent is hidden, so a TSS of 0 removes the whole entry rather than
            // leaving a blank value.
            tss.parent.SetDisplay(data.Tss > 0);
            coins.text = formatter.Coins.GetFormattedValue();
            coins.parent.SetDisplay(data.CoinsForCompletion > 0);
        }
    }
}
