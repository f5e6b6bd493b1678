/*
 * Shows the garage content area in two modes: category tiles, and the part tiles of one chosen
 * category. Each category tile shows the part the current setup holds once the current preset's
 * parts are applied. SetCurrentPreset or LoadCategoriesWithCurrentParts fill the category map
 * through ReloadCurrentSetup. A category tile click calls SetSelectedCategory, which builds part
 * tiles and filter buttons, and a part tile click moves the selection highlight. A null or empty
 * selectedCategoryId marks category mode, and a finished avatar save reloads whichever mode is
 * active. Each await is followed by an IsDetached check, so a view removed meanwhile stops
 * updating.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Garage.Tiles;
using PeldaRia.Common;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

#endregion

namespace Sydenor.UI.UIToolkit.Garage.Content
{
    public class ContentScrollView : UitkTemplateScript, Caliburn.Micro.IHandle<UserAvatarSetupChangedMessage>
    {
        #region UnityVariables

        private readonly VisualTreeAsset categoryTileTemplate;
        private readonly VisualTreeAsset partTileTemplate;

        private readonly ScrollView scrollView;
        private readonly VisualElement header;
        private readonly Label title;
        private readonly ContentFilter filter;
        private readonly VisualElement content;
        private readonly ToggleButton favouriteFilter;
        private readonly Button renameButton;
        private readonly Button deleteButton;

        #endregion

        #region RuntimeFields
        
        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly IUserAvatarManager userAvatarManager;
        /// <summary>
        /// Maps each shown category to the part the preset-adjusted setup holds in it. It drives
        /// the category tiles, the part pre-selected on entering a category and the flag passed to
        /// each part tile.
        /// </summary>
        private readonly Dictionary<AvatarCategoryData, AvatarPartItem> currentSetupPartsByCategory = new();
        /// <summary>
        /// Cache of category id to owned plus purchasable parts. ReloadCurrentSetup clears it, so
        /// parts are fetched again after a reload or a save.
        /// </summary>
        private readonly Dictionary<string, List<AvatarPartItem>> categoryParts = new();
        /// <summary>
        /// Tiles of the category currently shown, used by filtering and selection changes; it is
        /// emptied and refilled by ShowParts.
        /// </summary>
        private readonly List<PartTile> partTiles = new();

        /// <summary>
        /// Null or empty means the category list is shown; ShowCategories sets it to empty and
        /// LoadCategoriesWithCurrentParts to null.
        /// </summary>
        private string selectedCategoryId;
        private string selectedPartId;
        private AvatarGaragePresetData currentPreset;
        private bool isCurrentPresetEquipped;

        #endregion

        #region Events

        public Action LoadingCategories;
        public Action CategoriesLoaded;
        public Action<string> LoadingParts;
        public Action PartsLoaded;
        public Action<AvatarPartItem, bool> SelectedPartChanged;
        public Action DeleteButtonClicked;
        public Action RenameButtonClicked;
        public Action FiltersOverlayToggled;

        #endregion

        public ContentScrollView(VisualElement root, VisualTreeAsset categoryTileTemplate,
            VisualTreeAsset partTileTemplate) : base(root)
        {
            this.categoryTileTemplate = categoryTileTemplate;
            this.partTileTemplate = partTileTemplate;
            avatarInfoManager = Caliburn.Micro.IoC.Get<IAvatarInfoManager>();
            userAvatarManager = Caliburn.Micro.IoC.Get<IUserAvatarManager>();
            
            scrollView = root.AssertQ<ScrollView>("ScrollView");
            header = scrollView.AssertQ<VisualElement>("Header");
            title = header.AssertQ<Label>("Title");
            var buttonsContainer = header.AssertQ<VisualElement>("ButtonsContainer");
            
            renameButton = buttonsContainer.AssertQ<Button>("RenameButton");
            renameButton.clicked += () => RenameButtonClicked?.Invoke();
            
            deleteButton = buttonsContainer.AssertQ<Button>("DeleteButton");
            deleteButton.clicked += () => DeleteButtonClicked?.Invoke();
            
            // Delete stays hidden until LoadCategoriesWithCurrentParts decides from the preset's
            // equipped state.
            deleteButton.SetDisplay(false);
            
            filter = buttonsContainer.AssertQ<ContentFilter>("Filter");
            filter.OverlayToggled += () => FiltersOverlayToggled?.Invoke();
            filter.FiltersChanged = FilterTiles;
            // Created once and re-added by SetupFilters each time a category opens.
            favouriteFilter = new ToggleButton();
            favouriteFilter.Set(I18n.Get("GarageFilterFavorites"), "Images/Vector/icon-heart-outline");
            // The filter bar only appears in part mode, once SetupFilters has run.
            filter.SetDisplay(false);
            
            content = scrollView.AssertQ<VisualElement>("Content");

            // On mobile the rename title is hidden and the rename button loses its horizontal
            // padding.
            if (Platform.IsMobile)
            {
                root.AssertQ<VisualElement>("RenameTitle")?.SetDisplay(false);
                
                var mobileRenameButton = root.AssertQ<VisualElement>("RenameButton");
                mobileRenameButton.style.paddingLeft = 0;
                mobileRenameButton.style.paddingRight = 0;
            }
        }

        public void SetCurrentPreset(AvatarGaragePresetData preset, bool isCurrentPresetEquipped = false)
        {
            currentPreset = preset;
            this.isCurrentPresetEquipped = isCurrentPresetEquipped;

            // A new preset only triggers a reload in category mode; while a category is open the
            // preset is stored for the next reload.
            if (string.IsNullOrEmpty(selectedCategoryId))
            {
                LoadCategoriesWithCurrentParts();
            }
        }

        /// <summary>
        /// Resets to category mode and reloads. CategoriesLoaded fires after the reload even if it
        /// returned early with no categories or setup.
        /// </summary>
        public async void LoadCategoriesWithCurrentParts()
        {
            selectedCategoryId = null;
            title.text = currentPreset?.Title?.ToUpper();
            
            renameButton.SetDisplay(true);
            // An equipped preset cannot be deleted from here, so the delete button shows only for
            // unequipped presets.
            deleteButton.SetDisplay(!isCurrentPresetEquipped);
            
            LoadingCategories?.Invoke();
            filter.SetDisplay(false);

            await ReloadCurrentSetup();

            CategoriesLoaded?.Invoke();
        }
        
        private async Task ReloadCurrentSetup()
        {
            // Dropping the part cache here makes the next category opening fetch parts again.
            categoryParts.Clear();

            var categories = await avatarInfoManager.GetAllAvatarCategoryAsync();
            
            if (IsDetached || categories.IsNullOrEmpty())
            {
                return;
            }
            
            var currentSetup = await userAvatarManager.GetCurrentUserAvatarSetupAsync();

            if (IsDetached || currentSetup == null)
            {
                return;
            }

            // The user's current setup has each preset part applied via WithChangedPart. The
            // lookup below then sees the preset's choices and not only what is saved.
            var currentSetupBuilder = new UserAvatarSetupBuilder(currentSetup);

            foreach (var part in currentPreset.Parts)
            {
                currentSetupBuilder.WithChangedPart(part);
            }

            currentSetup = currentSetupBuilder.Build();

            currentSetupPartsByCategory.Clear();
            
            foreach (var category in categories)
            {
                if (GarageScreen.SkipCategory(category))
                {
                    continue;
                }
                
                // When the setup has no part in this category, the id passed is null. Any null
                // item leaves the category out of the map and so out of the tile list.
                var item = await userAvatarManager.GetAvatarPartItemById(
                    currentSetup.Parts.FirstOrDefault(p => p.Category == category.Id)?.Id);

                if (IsDetached || item == null)
                {
                    continue;
                }
                
                currentSetupPartsByCategory[category] = item;
            }

            // This branch is reached from both LoadCategoriesWithCurrentParts (selection already
            // cleared) and the save handler. In the save handler an open category is rebuilt
            // instead of switching back to the list.
            if (string.IsNullOrEmpty(selectedCategoryId))
            {
                ShowCategories();
            }
            else
            {
                SetSelectedCategory(selectedCategoryId).AsyncCall();
            }
        }

        public async Task SetSelectedCategory(string categoryId)
        {
            // The id is stored before the empty-map check, so a later reload from the save handler
            // can still reopen this category.
            selectedCategoryId = categoryId;
            LoadingParts?.Invoke(categoryId);
            if (currentSetupPartsByCategory.IsNullOrEmpty())
            {
                return;
            }
            
            renameButton.SetDisplay(false);
            deleteButton.SetDisplay(false);
            
            // An id with no entry in the map returns after LoadingParts, with the buttons already
            // hidden and PartsLoaded not fired.
            var category = currentSetupPartsByCategory.Keys.FirstOrDefault(c => c.Id == categoryId);
            
            if (category == null)
            {
                return;
            }

            // Entering a category pre-selects the part the preset-adjusted setup holds there.
            selectedPartId = currentSetupPartsByCategory[category].Id;

            await ShowParts(category);
            if (IsDetached)
            {
                return;
            }
            SetupFilters(categoryId);
            
            PartsLoaded?.Invoke();
        }
        
        public void RefreshCurrentTileIsFavourite()
        {
            partTiles?.FirstOrDefault(p => p.Part.Id.Equals(selectedPartId))?.RefreshIsFavourite();
        }

        private void SetupFilters(string categoryId)
        {
            filter.RemoveFilters();
            // The favourites toggle is added for every category; filters keep a tile when its part
            // is marked favourite.
            filter.AddButton(favouriteFilter, t => t.Part.IsFavourite);
            
            // Only the frame category gets the two bike-type toggles. Road also accepts the gravel
            // subcategory, and the triathlon/TT toggle accepts timetrial.
            if (categoryId == "frame")
            {
                var roadTimeTrialFilter = new ToggleButton();
                roadTimeTrialFilter.Set(I18n.Get("GarageFilterRoad"),
                    "Images/Vector/icon-bicycle-athletic");
                roadTimeTrialFilter.IsRadioButton = true;
                filter.AddButton(roadTimeTrialFilter,
                    t => t.Part.Subcategory == "road" ||
                         t.Part.Subcategory == "gravel");

                var triathlonTimeTrialFilter = new ToggleButton();
                triathlonTimeTrialFilter.Set(I18n.Get("GarageFilterTriathlonTT"),
                    "Images/Vector/icon-bicycle-athletic");
                triathlonTimeTrialFilter.IsRadioButton = true;
                filter.AddButton(triathlonTimeTrialFilter,
                    t => t.Part.Subcategory == "timetrial");
            }

            filter.SetDisplay(true);
        }
        
        /// <summary>
        /// Runs as filter.FiltersChanged, showing each tile that satisfies the active filters and
        /// hiding the rest.
        /// </summary>
        private void FilterTiles()
        {
            if (partTiles.IsNullOrEmpty())
            {
                return;
            }

            partTiles.ForEach(tile => tile.SetDisplay(filter.SatisfiesFilters(tile)));
        }

        private async Task ShowParts(AvatarCategoryData category)
        {
            title.text = category.Title.ToUpper();
            AvatarPartItem currentPart = null;
            PartTile selectedTile = null;
            
            List<AvatarPartItem> parts;
            // A cached list is reused. Otherwise owned parts are fetched, then purchasable ones,
            // and the purchasable ones are appended after the owned ones before caching under the
            // category id.
            if (categoryParts.ContainsKey(category.Id))
            {
                parts = categoryParts[category.Id];
            }
            else
            {
                parts = await userAvatarManager.GetUserCategoryPartsAsync(category.Id);

                if (IsDetached)
                {
                    return;
                }
                
                var purchasableParts = await userAvatarManager.GetUserCategoryPurchasableParts(category.Id);
                
                if (IsDetached)
                {
                    return;
                }

                parts.AddRange(purchasableParts);
                categoryParts[category.Id] = parts;
            }
            
            content.Clear();
            partTiles.Clear();

            foreach (var part in parts)
            {
                var tile = new PartTile(partTileTemplate.CloneTree());
                if (selectedPartId == part.Id)
                {
                    selectedTile = tile;
                    currentPart = part;
                }
                
                // The flag is true only for the part recorded for this category in the current
                // setup, while the highlight follows selectedPartId, which changes on clicks.
                tile.Set(() => UpdateSelectedPart(part),
                    part, currentSetupPartsByCategory[category].Id == part.Id);

                tile.SetSelected(part.Id == selectedPartId);
                
                partTiles.Add(tile);
                content.Add(tile.Root);
            }
            
            // Deferred by 100 ms on the scroll view's scheduler. It scrolls to the selected tile
            // with 16-pixel margins only if that tile is still in the content, which may have been
            // rebuilt meanwhile. It then reports the pre-selected part, which is null if no part
            // matched.
            scrollView.schedule.Execute(() =>
            {
                if (content.Children().Contains(selectedTile?.Root))
                {
                    scrollView.ScrollToWithMargin(selectedTile?.Root ?? content, new Vector2(16, 16), new Vector2(16, 16));
                }
                
                // The true argument marks this initial report; a tile click reports false from
                // UpdateSelectedPart.
                SelectedPartChanged?.Invoke(currentPart, true);
            }).StartingIn(100);
        }

        private void UpdateSelectedPart(AvatarPartItem part)
        {
            // Clicking the already selected tile does nothing and raises no event.
            if (selectedPartId == part.Id)
            {
                return;
            }
            
            PartTile currentTile = null;
            PartTile selectedTile = null; 
            // A single pass finds the old and new tiles and stops as soon as both are found.
            foreach (var partTile in partTiles)
            {
                if (partTile.Part.Id == selectedPartId)
                {
                    currentTile = partTile;
                }
                
                if (partTile.Part.Id == part.Id)
                {
                    selectedTile = partTile;
                }
                
                if (selectedTile != null && currentTile != null)
                {
                    break;
                }
            }
            
            currentTile?.SetSelected(false);
            selectedTile?.SetSelected(true);
            
            selectedPartId = part.Id;

            SelectedPartChanged?.Invoke(part, false);
        }

        private void ShowCategories()
        {
            // Setting an empty string, not null, still counts as category mode for the
            // IsNullOrEmpty checks.
            selectedCategoryId = string.Empty;

            content.Clear();
            // One tile per map entry, in the dictionary's enumeration order; its click opens that
            // category's parts.
            for (var i = 0; i < currentSetupPartsByCategory.Count; i++)
            {
                var category = currentSetupPartsByCategory.Keys.ElementAt(i);
                var part = currentSetupPartsByCategory[category];
                var tile = new CategoryTile(categoryTileTemplate.CloneTree());
                tile.Set(() => SetSelectedCategory(category.Id).AsyncCall(), category.Title, part);
                content.Add(tile.Root);
            }
        }

        public void SetNavigation(INavigationSetup navigation, UitkNavigation.NavTarget up = default,
            UitkNavigation.NavTarget down = default,
            UitkNavigation.NavTarget left = default,
            UitkNavigation.NavTarget right = default)
        {
            // While the filter overlay is open, navigation is handed to the filter alone and the
            // given targets are ignored.
            if (filter.OverlayDisplayed)
            {
                filter.SetNavigation(navigation);
                return;
            }
            
            AutoNestedNavigation(navigation, up, down, left, right);
        }
        
        void global::Caliburn.Micro.IHandle<UserAvatarSetupChangedMessage>.Handle(UserAvatarSetupChangedMessage message)
        {
            if (IsDetached)
            {
                return;
            }
            
            // Only a completed save reloads; the selected category is kept, so the visible mode
            // stays the same.
            if (message.SavingStatus == UserAvatarSetupChangedMessage.Status.Done)
            {
                ReloadCurrentSetup().AsyncCall();
            }
        }
    }
}
