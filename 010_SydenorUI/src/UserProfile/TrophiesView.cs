/*
 * Shows a profile box with up to 14 trophy images in a row, or an empty-state placeholder with an
 * image and two labels. LoadTrophies fetches the data off the main thread, comes back to it, and
 * hands the list to DisplayResults. DisplayResults rebuilds the images, switches between the two
 * states through the shared empty flag, and notifies the owner. SetPreferredHeight and
 * LayoutChildren read the same flag to size and place children. Initialize creates every label and
 * image, so it must run before loading or layout.
 */
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.RouteSegments;
using PeldaRia.UI;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Caliburn.Micro;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;

namespace Sydenor.UI.UserProfile
{
    /// <summary>
    /// A box showing a horizontal list of trophies,
    /// or a filler element when the list is empty.
    /// </summary>
    public class TrophiesView : UIView
    {
        /// <summary>
        /// Maximum number of trophies requested from the route manager.
        /// </summary>
        const int TrophiesDisplayLimit = 14;

        const int HorizontalInset = 32;
        const int VerticalInset = 24;

        // trophies horizontal offset from the edges
        const int TrophyHorizontalInset = 64;
        // trophy top offset from bottom box edge
        const int TrophyTopInset = 56;
        // horizontal trophy offsets
        const int TrophySpacing = 40;

        const int TrophySize = 144;
        const int VoidTrophySize = 120;
        const int VoidTextSpacing = 4;

        // adjustment to box height to better conform to design
        const int TrophiesExtraHeight = 224;

        UILabel titleLabel;
        UIRect trophiesBox;
        UILabel voidHeaderLabel;
        UILabel voidDescriptionLabel;
        UIRawImage voidTrophy;
        readonly List<UIRawImage> trophies = new();
        /// <summary>
        /// Starts true, so sizing and layout use the placeholder arrangement until a load returns
        /// trophies.
        /// </summary>
        bool empty = true;

        public SimpleButton ShowMoreButton { get; private set; }
        /// <summary>
        /// Invoked after every load so the owner can re-measure this box.
        /// </summary>
        public System.Action NeedsLayoutChange { get; set; }
        public System.Action NeedsNavigationUpdate { get; set; }
        IRouteManager routeManager;

        protected override void Awake()
        {
            base.Awake();
            routeManager = IoC.Get<IRouteManager>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Design3.Background.Canvas;

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Uppercase24,
                Colors.Design3.Text.Default, I18n.Other.Get("profileTrophiesTitle"));

            ShowMoreButton = ButtonFactory.Design3.Create(transform, "ShowMoreButton",
                ButtonStyles.Secondary.Medium, I18n.Other.Get("profileBoxShowMoreButton", true));

            voidHeaderLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Text24ExtraBold,
                    Colors.Design3.Text.Muted, I18n.Other.Get("profileTrophiesVoidHeader"));

            voidDescriptionLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Text24Bold,
                    Colors.Design3.Text.Subtle, I18n.Other.Get("profileTrophiesVoidDescription"));

            voidTrophy = UIRect.Create<UIRawImage>(transform, "trophy");
            voidTrophy.Size = new Vector2(VoidTrophySize, VoidTrophySize);
            voidTrophy.Texture = RouteSegmentResources.GetVoidTrophyImage();

            trophiesBox = UIRect.Create<UIRect>(transform, "trophiesBox");
            // The row is one trophy tall, and its width is set during layout.
            trophiesBox.Height = TrophySize;
        }

        public void SetPreferredHeight()
        {
            ShowMoreButton.SetPreferredSize();

            if (!empty)
            {
                // Worked example: a 48-high button gives 48 + 24*2 + 224 = 320.
                Height = ShowMoreButton.Height + VerticalInset * 2 + TrophiesExtraHeight;
            }
            else
            {
                // Leaves a left margin, a gap between the image and the text, and a right margin.
                // With Width 800 this gives 800 - 96 - 120 = 584.
                var voidLabelsWidth = Width - HorizontalInset * 3 - VoidTrophySize;

                titleLabel.TrimSize();
                voidHeaderLabel.TrimSize(voidLabelsWidth);
                voidDescriptionLabel.TrimSize(voidLabelsWidth);

                // The height is the title plus four insets plus the taller of the 120 image and
                // the two-label text block. With a 30 title and 60 of text, that is 30 + 96 + 120
                // = 246.
                Height = titleLabel.Height + (VerticalInset * 4) + Mathf.Max(VoidTrophySize, voidHeaderLabel.Height + voidDescriptionLabel.Height + VoidTextSpacing);
            }

            // Lays out immediately so children are positioned for the new height.
            NeedsLayoutChildren = true;
            LayoutChildrenIfNeeded();
        }

        public async Task LoadTrophies()
        {
            try
            {
                // Captured before leaving the main thread, so the same token serves the background
                // request and the later check.
                var ct = destroyCancellationToken;
                await Awaitable.BackgroundThreadAsync();
                var results = await routeManager.GetRouteSegmentTrophiesAsync(limit: TrophiesDisplayLimit, ct: ct);
                // Returns to the main thread before touching any UI object.
                await Awaitable.MainThreadAsync();
                // Stops if the view was destroyed while the request was in flight. The resulting
                // cancellation is swallowed silently, and any other failure is logged.
                ct.ThrowIfCancellationRequested();
                DisplayResults(results);
            }
            catch (System.OperationCanceledException) { }
            catch (System.Exception exc) { log.Error(exc); }
        }

        void DisplayResults(List<RouteSegmentTrophy> trophyData)
        {
            // Drops images from a previous load so repeated loads do not stack.
            foreach (var trophy in trophies) Destroy(trophy.gameObject);
            trophies.Clear();

            // Remembered so navigation is refreshed only when the button's visibility actually
            // flips.
            var oldShowMoreButtonActive = ShowMoreButton.Active;
            // A null list and an empty list both count as empty.
            empty = trophyData is null || trophyData.Count == 0;
            if (empty) DisplayEmpty();
            else DisplayTrophies(trophyData);
            NeedsLayoutChildren = true;

            NeedsLayoutChange?.Invoke();
            if (oldShowMoreButtonActive != ShowMoreButton.Active) NeedsNavigationUpdate?.Invoke();
        }

        void DisplayEmpty()
        {
            voidDescriptionLabel.Active = true;
            voidHeaderLabel.Active = true;
            voidTrophy.Active = true;

            ShowMoreButton.Active = false;
        }

        void DisplayTrophies(List<RouteSegmentTrophy> trophyData)
        {
            voidDescriptionLabel.Active = false;
            voidHeaderLabel.Active = false;
            voidTrophy.Active = false;

            ShowMoreButton.Active = true;

            // Null entries are dropped. A list of only nulls therefore shows no images, but it
            // still uses the non-empty state with the button visible.
            var trophyImages = trophyData.Where(x => x is not null).Select(RouteSegmentResources.GetTrophyImage).ToList();
            // Images are placed at 64, 248, 432 and so on, each 144 wide with 40 between them.
            var offset = TrophyHorizontalInset;

            foreach (var trophyImage in trophyImages)
            {
                var trophy = UIRect.Create<UIRawImage>(trophiesBox.transform, "trophy");
                trophy.Size = new Vector2(TrophySize, TrophySize);
                trophy.Texture = trophyImage;
                trophy.Left = offset;
                trophy.Top = 0;

                offset += TrophySize + TrophySpacing;
                trophies.Add(trophy);
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (empty)
            {
                titleLabel.Left = HorizontalInset;
                titleLabel.Top = VerticalInset;

                // Centers the placeholder in the area below the title. With a title of 30 and a
                // Height of 300, titleHeight is 78, the remaining area is 222, and centerY is 189.
                var titleHeight = titleLabel.Height + VerticalInset * 2;
                var headerHeight = Height - titleHeight;
                var centerY = titleHeight + headerHeight / 2;

                voidTrophy.Left = HorizontalInset;
                voidTrophy.CenterY = centerY;

                var textBlockHeight = voidHeaderLabel.Height + VoidTextSpacing + voidDescriptionLabel.Height;
                var textLeft = HorizontalInset * 2 + VoidTrophySize;
                // The text block is centered on the same line as the image.
                voidHeaderLabel.Top = centerY - textBlockHeight / 2;
                voidDescriptionLabel.Top = voidHeaderLabel.Bottom + VoidTextSpacing;

                voidHeaderLabel.Left = textLeft;
                voidDescriptionLabel.Left = textLeft;
            }
            else
            {
                // Puts the button at the top right, and the title is vertically centered against
                // it.
                ShowMoreButton.Right = Width - HorizontalInset;
                ShowMoreButton.Top = VerticalInset;
                titleLabel.TrimSize();
                titleLabel.Left = HorizontalInset;
                titleLabel.CenterY = ShowMoreButton.CenterY;

                trophiesBox.Width = Width;
                trophiesBox.Left = 0;
                // The row starts 56 below the button.
                trophiesBox.Top = ShowMoreButton.Bottom + TrophyTopInset;

                foreach (var trophy in trophies)
                {
                    // Hides trophies that overflow the box. With Width 800, the fourth trophy's
                    // right edge is 760 and it shows, while the fifth ends at 944 and is hidden.
                    trophy.Active = trophy.Right <= trophiesBox.Width;
                }
            }
        }
    }
}
