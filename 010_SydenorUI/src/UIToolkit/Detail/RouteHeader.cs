/*
 * Fills a route detail page header from a RouteHeaderViewModel with a partner logo, a row of tags,
 * a title, the author, a description and a strip of attributes: distance, elevation, time,
 * personal best and coins. The constructor looks up every element once and registers Set as the
 * container-loaded callback. Set then rewrites the whole header from container.Data each time it
 * runs. Tags are built by cloning a template taken from the markup. The time slot shows either the
 * estimated time or the personal record, never both.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Route.Content;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Components;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class RouteHeader : DetailContainerScript
    {
        private readonly BasicRemoteImage partnerLogo;
        private readonly VisualElement tags;
        /// <summary>
        /// Template cloned for each tag Set adds. It is read from the sample tag in the markup
        /// before that tag is cleared away.
        /// </summary>
        private readonly VisualTreeAsset tagAsset;
        private readonly Label title;
        private readonly AuthorElement author;
        private readonly DescriptionElement description;

        private readonly Label distance;
        private readonly Label elevation;
        private readonly Label eta;
        private readonly Label personalBest;
        private readonly Label coins;

        public RouteHeader(VisualElement root, DetailPageHeaderContainer<RouteHeaderViewModel> container) :
            this(root)
        {
            // Chaining to this(root) runs first, so Set is already registered as the loaded
            // callback before the container is handed over here.
            InitContainer(container);
        }

        public RouteHeader(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<RouteHeaderViewModel>>(Set);

            partnerLogo = root.AssertQ<BasicRemoteImage>("PartnerLogo");
            
            tags = root.AssertQ("Tags");
            // Tags must hold at least one child when the header is built, because its first child
            // serves as the template. Clear then removes that sample, so only the tags added by
            // Set appear.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();

            title = root.AssertQ<Label>("Title");

            author = new AuthorElement(root.AssertQ("Author"));
            description = new DescriptionElement(root.AssertQ("Description"));

            var attributes = root.AssertQ("Attributes");
            distance = attributes.AssertQ("Distance").AssertQ<Label>();
            elevation = attributes.AssertQ("Elevation").AssertQ<Label>();
            eta = attributes.AssertQ("Eta").AssertQ<Label>();
            personalBest = attributes.AssertQ("Pr").AssertQ<Label>();
            coins = attributes.AssertQ("Coins").AssertQ<Label>();
        }

        private void Set(DetailPageHeaderContainer<RouteHeaderViewModel> container)
        {
            var data = container.Data;

            if (data.Partner == null)
            {
                partnerLogo.SetDisplay(false);
            }
            else
            {
                partnerLogo.SetDisplay(true);
                partnerLogo.Url = data.Partner.LogoImageUrl;
            }
            
            // Set clears the tags on every call, so a repeated Set replaces them and does not
            // append to them. Tags then appear in a fixed order: official, video-only, enhanced,
            // private.
            tags.Clear();
            if (data.IsOfficialContent)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("OfficialTag"),
                    backgroundColor:Colors.Design3.Background.Canvas,
                    textColor:Colors.Design3.NonContextual.JonquilYellow.Default,
                    iconPath:"Images/Vector/icon-sydenor").Root);
            }
            // Video-only means a video route without AR; an AR video route gets no such tag.
            if (!data.IsArRoute && data.IsVideoRoute)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("VideoOnlyTag"),
                    backgroundColor:Colors.Design3.Background.Canvas).Root);
            }
            if (data.IsEnhanced)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("EnhancedTag"),
                    backgroundColor:Colors.Design3.NonContextual.JonquilYellow.Default,
                    textColor:Colors.Design3.Text.OnColor,
                    iconPath:"Images/Vector/icon-play-rectangle",
                    iconColor:Colors.Design3.Icon.OnColor).Root);
            }

            if (data.Accessibility == RouteAccessibility.Private)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), (I18n.Get("EventDetailHeaderPrivateTitle")),
                    backgroundColor:Colors.Design3.Background.Canvas,
                    iconPath:"Images/Vector/icon-lock").Root);
            }

            title.text = data.Name.ToUpper();
            author.Set(data.CreatedBy, true);
            description.SetText(data.Description);
            
            // The formatter computes every attribute value from the same data, and the labels
            // below only take its formatted strings.
            RouteHeaderFormatter formatter = new RouteHeaderFormatter(data);
            distance.text = formatter.Length.GetFormattedValue();
            elevation.text = formatter.UpClimb.GetFormattedValue();
            // A recorded time above zero swaps the time slot to the personal best, and zero or
            // less shows the estimate. The label's parent is hidden rather than the label itself,
            // so the whole attribute entry disappears and not just its text.
            if (data.PersonalRecordSeconds > 0)
            {
                eta.parent.SetDisplay(false);
                personalBest.parent.SetDisplay(true);
                personalBest.text = formatter.PersonalRecord.GetFormattedValue();
            }
            else
            {
                eta.parent.SetDisplay(true);
                personalBest.parent.SetDisplay(false);
                eta.text = formatter.EstimatedTime.GetFormattedValue();
            }
            // Coins are set for every route, whichever of the two time entries is shown.
            coins.text = formatter.Coins.GetFormattedValue();
        }
    }
}
