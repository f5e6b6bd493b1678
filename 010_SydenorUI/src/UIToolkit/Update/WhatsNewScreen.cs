/*
 * Lists what's-new entries as a menu and shows the selected entry's title, description, image and
 * optional call-to-action button. LoadViews takes the menu container's first child as the row
 * template. Set clears the menu, builds one row per entry from that template, selects the first
 * row and records in local settings that the app-updated screen need not be shown again.
 * SelectFeature stores currentFeature, which the try button's handler and its analytics name both
 * read, and marks only the chosen row as selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Translation;
using Caliburn.Micro;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Update
{
    public class WhatsNewScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "whats-new";

        private const string SelectedClassName = "selected";

        private IUserSettingsManager userSettingsManager;

        private Button closeButton;

        private VisualElement menuItemsContainer;

        private VisualElement featureContainer;
        private VisualElement featureTexts;
        private Label featureTitle;
        private Label featureDescription;
        private RemoteImage featureImage;
        private Button tryButton;

        private VisualTreeAsset menuItemTemplate;
        private WhatsNewEntry currentFeature;

        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "close");
            
            var menuHeader = root.AssertQ("MenuHeader");
            menuItemsContainer = root.AssertQ("MenuItemsContainer");
            // The template is read from the markup's first row before Set clears the container, so
            // LoadViews must run before Set and the markup needs at least one row.
            menuItemTemplate = menuItemsContainer[0].GetTemplate();

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "close");

            featureContainer = root.AssertQ<VisualElement>("ContentContainer");
            featureTexts = featureContainer.AssertQ("Texts");
            featureTitle = featureTexts.AssertQ<Label>("Title");
            featureDescription = featureTexts.AssertQ<Label>("Description");
            featureImage = featureContainer.AssertQ<RemoteImage>("Image");

            tryButton = root.AssertQ<Button>("TryButton");
            // The analytics name is built at click time, so it names whichever feature is selected
            // then.
            tryButton.AsyncClicked(ProcessCurrentFeatureCta, () => "try-feature/" + currentFeature?.Name);
        }

        public void Set(List<WhatsNewEntry> features)
        {
            // Clearing comes before the empty check, so a null or empty list leaves an empty menu,
            // no selection and the settings untouched.
            menuItemsContainer.Clear();
            if (features.IsNullOrEmpty())
            {
                return;
            }

            foreach (var feature in features)
            {
                var capturedFeature = feature;
                var featureMenuItem = menuItemTemplate.CloneTree().AssertQ("MenuItemBackground");
                featureMenuItem.AssertQ<Label>("Label").text = feature.Name;
                featureMenuItem.Clicked(() =>
                {
                    SelectFeature(featureMenuItem, capturedFeature);
                }, "feature/" + feature.Name);

                menuItemsContainer.Add(featureMenuItem);
            }

            // Rows were added in list order to a cleared container, so the first row belongs to
            // the first entry.
            SelectFeature(menuItemsContainer[0], features.First());
            IoC.Get<IUserSettingsManager>().SaveLocalSettings(settings => { settings.ShowAppUpdatedScreen = false; });
            ReScan();
            userSettingsManager.SaveLocalSettings(settings => { settings.ShowAppUpdatedScreen = false; });
        }

        private void SelectFeature(VisualElement item, WhatsNewEntry feature)
        {
            currentFeature = feature;
            // The clicked row gains the selected class and every other row loses it.
            menuItemsContainer.ChildrenList().ForEach(x => { x.EnableInClassList(SelectedClassName, x == item); });

            featureTitle.text = feature.Name;
            // The image is hidden when its URL is null or empty; the URL is still assigned.
            featureDescription.SetTextOrHide(feature.Description);
            featureImage.Url = feature.ImageUrl;
            featureImage.SetDisplay(!string.IsNullOrEmpty(feature.ImageUrl));

            // An entry without a call to action hides the try button. Otherwise the label is the
            // action's own title in upper case, or the translated default when that title is
            // empty.
            if (feature.Cta == null)
            {
                tryButton.SetDisplay(false);
            }
            else
            {
                tryButton.text =
                    string.IsNullOrEmpty(feature.Cta.ActionTitle)
                        ? I18n.General.Get("tryNowButton").ToUpper()
                        : feature.Cta.ActionTitle.ToUpper();
                
                tryButton.SetDisplay(true);
            }
        }

        private async Task ProcessCurrentFeatureCta()
        {
            // Does nothing when no feature is selected or the feature has no call to action.
            if (currentFeature?.Cta != null)
            {
                await currentFeature.Cta.Process();
            }
        }
        
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = menuItemsContainer;
            
            // Every row gets the same links, so moving right from any row reaches the feature
            // content or the close button.
            menuItemsContainer.ChildrenList().ForEach(x =>
            {
                x.Navigation(navigation)
                    .Up(menuItemsContainer, closeButton)
                    .Down(menuItemsContainer)
                    .Right(featureImage, featureTexts, tryButton, closeButton);
            });

            featureImage.Navigation(navigation)
                .Up(closeButton)
                .Down(featureContainer)
                .Left(menuItemsContainer);
            
            featureTexts.Navigation(navigation)
                .Up(featureContainer, closeButton)
                .Down(featureContainer)
                .Left(menuItemsContainer);

            tryButton.Navigation(navigation)
                .Up(featureTexts, featureImage, closeButton)
                .Left(menuItemsContainer);

            closeButton.Navigation(navigation)
                .Down(featureContainer, menuItemsContainer)
                .Left(menuItemsContainer);
        }
    }
}
