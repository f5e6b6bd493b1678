/*
 * Shows a rating step for a route, with a route tile, a favourites toggle, a RatingBox and a
 * continue button whose actions go to RatingScreenController. Set fills views that LoadViews looks
 * up, so it has to run afterwards, and it hands the route's previous rating totals to the box. A
 * rating, whether clicked or passed in through SendRatingFromCompApp, reaches the controller
 * through SendRating and then moves focus to the continue button.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary.Rating
{
	public class RatingScreen : UitkScreen, IScaling<DashboardScaling>
	{
		public override string AnalyticName => "activity-summary/rating";

		Vector2Int? IScaling.MinimumReferenceResolution => new Vector2Int(1460, 600);

		private Button continueButton;
		private Button favouritesButton;
	    private RouteTile routeTile;
	    private RatingBox ratingBox;
	    private ScrollView scrollView;
	    private VisualElement continueStrip;
	    private VisualElement background;
	    private VisualElement content;
	    private RatingScreenController controller;

	    /// <summary>
	    /// LoadViews and Set both call through this field, so it must be assigned before either
	    /// runs.
	    /// </summary>
	    protected override UitkScreenController CreateController() => controller = gameObject.AddComponent<RatingScreenController>();

	    protected override void Update()
	    {
		    // Each frame, the scroll view grows to fill space only when the content is taller than
		    // the screen background.
		    scrollView.style.flexGrow = content.resolvedStyle.height <= background.resolvedStyle.height ? 0 : 1;

		    // Remaining distance is content height minus viewport height minus offset: content
		    // 1000, viewport 600 and offset 380 leave 20, under 30, so the strip gets "fade";
		    // content that fits gives a negative value and fades too.
		    var isEndReached = (scrollView.contentContainer.layout.height - scrollView.contentRect.height - scrollView.scrollOffset.y) < 30;
		    continueStrip.EnableInClassList("fade", isEndReached);
	    }

	    protected override void LoadViews()
	    {
		    base.LoadViews();

		    scrollView = root.AssertQ<ScrollView>("ScrollView");
		    background = root.AssertQ("ScreenBackground");
		    content = scrollView.AssertQ("ContentContainer");
		    
		    continueStrip = root.AssertQ("ContinueStrip");
		    
		    continueButton = continueStrip.AssertQ<Button>("ContinueButton");
		    continueButton.Clicked(controller.Close);

		    favouritesButton = content.AssertQ<Button>("FavouritesButton");
		    
		    // Results are discarded; UpdateFavouriteButton looks up Label again when it sets the
		    // text.
		    favouritesButton.AssertQ("Icon");
		    favouritesButton.AssertQ("Label");
		    favouritesButton.AsyncClicked(controller.FavouritesOnClick);

		    routeTile = new RouteTile(content.AssertQ("Tile"));
		    
		    ratingBox = new RatingBox(content.AssertQ("RatingBox"));
		    ratingBox.SendRatingAction += SendRating;
	    }

	    public void Set([NotNull] RouteDetail route)
	    {
		    controller.Set(route);

		    UpdateFavouriteButton(route.IsFavourite);
		    
		    var routeDetail = new RouteTileViewModel(route.RouteOverview) { UserProgress = 0 };
		    
		    routeTile.Set(routeDetail);
		    // The tile's root stops taking pointer input, so it cannot be hovered or clicked here.
		    routeTile.Root.pickingMode = PickingMode.Ignore;
		    
		    // false selects the route wording instead of the workout wording.
		    ratingBox.SetLabels(false);
		    ratingBox.SetTotals((float) route.RouteOverview.Rating, route.RatingsCount);

		    ReScan();
	    }

	    public void UpdateFavouriteButton([NotNull] bool isFavorite)
	    {
		    favouritesButton.EnableInClassList("is-favourite", isFavorite);
		    favouritesButton.AssertQ<Label>("Label").text = I18n.Get(isFavorite ? "RemoveFromFavouritesButton" : "AddToFavouritesButton").ToUpper();
	    }

	    /// <summary>
	    /// Goes through RatingBox.SendRating, so this follows the same path as a star click: the
	    /// controller receives it, focus moves and the box shows its rated view.
	    /// </summary>
	    public void SendRatingFromCompApp([NotNull] int rating)
	    {
		    ratingBox.SendRating(rating);
	    }

	    private void SendRating(int rating)
	    {
		    controller.SendRating(rating);
		    
		    Focus(continueButton);
	    }

	    protected override void SetUpNavigation(INavigationSetup navigation)
	    {
		    navigation.Default = favouritesButton;

		    favouritesButton
			    .Navigation(navigation)
			    .Down(ratingBox, continueButton);

		    ratingBox.AutoNestedNavigation(navigation, favouritesButton, continueButton);
		    
		    continueButton
			    .Navigation(navigation)
			    .Up(ratingBox, favouritesButton);
	    }
    }
}
