/*
 * Runs the garage screen, where the user browses avatar part categories and parts, previews them
 * on an avatar view, picks colors, buys parts with coins and saves the result into a custom
 * preset. LoadViews builds a menu view, a content scroll view, an avatar view and two color
 * controls, and wires their callback properties back into this class. Those callbacks write
 * contentViewState and avatarViewState, and UpdateLoading derives spinner placement and visibility
 * from the pair. SetAddress chooses the preset to edit and loads it into avatarView and
 * contentScrollView, so it needs LoadViews to have run first. Edits collect in currentPreset,
 * currentlySelectedPart and selectedPartColor; SaveChanges writes them through avatarInfoManager
 * and publishes UserAvatarSetupChangedMessage for other listeners.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using BelsadexForUnity;
using Sydenor.Backend;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Coins;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Route.Content;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Garage.Avatar;
using Sydenor.UI.UIToolkit.Garage.Common;
using Sydenor.UI.UIToolkit.Garage.Content;
using Sydenor.UI.UIToolkit.Garage.Menu;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Color = UnityEngine.Color;

namespace Sydenor.UI.UIToolkit.Garage
{
    /// <summary>
    /// Implementing IHandle&lt;CoinsUpdatedMessage&gt; lets the coins label follow balance changes
    /// after the first value read in LoadViews.
    /// </summary>
    public class GarageScreen : UitkScreen, IScaling<DashboardScaling>, IAddressableScreen, IHandle<CoinsUpdatedMessage>
    {
        // Local fields
        [SerializeField] private VisualTreeAsset categoryTileTemplate;
        /// <summary>
        /// Both tile templates come from the inspector and go unchanged to the ContentScrollView
        /// constructor in LoadContentView.
        /// </summary>
        [SerializeField] private VisualTreeAsset partTileTemplate;
        /// <summary>
        /// Assigned in LoadContentView to the "Filter" element inside the content scroll view.
        /// </summary>
        [SerializeField] private StyleSheet contentFilterStyleSheet;

        /// <summary>
        /// Added to bottomGradient when parts are shown and removed when categories are shown.
        /// </summary>
        private const string FullOpacityClass = "fullOpacity";

        // Screen loading UI components
        private MenuButton backButton;
        private MenuView menuView;
        private VisualElement contentContainer;
        private GarageSectionButtons garageSectionButtons;
        private ContentScrollView contentScrollView;
        private VisualElement avatarContainer;
        private AvatarView avatarView;
        private ColorPicker colorPicker;
        private ColorSlider colorSlider;
        /// <summary>
        /// A single spinner instance that ShowFullScreenLoading and ShowAvatarLoading move between
        /// contentContainer and avatarContainer.
        /// </summary>
        private LoadingSpinner loadingSpinner;
        private VisualElement bottomGradient;
        private Label coinsLabel;
        /// <summary>
        /// Displayed only while PurchasePart is waiting for the charge to finish.
        /// </summary>
        private VisualElement purchaseProgressOverlay;

        // Models
        private IAvatarInfoManager avatarInfoManager;
        private ICoinsManager coinsManager;
        private IFeatureFlagManager featureFlagManager;

        // State
        private ContentViewState contentViewState;
        /// <summary>
        /// Written only by the avatar view callbacks; part details are shown only when this is
        /// Ready and contentViewState is ShowingParts.
        /// </summary>
        private AvatarViewState avatarViewState;
        /// <summary>
        /// Null while the category list is shown; SelectedCategoryChanged ignores a repeat of this
        /// value and LoadCategoriesWithCurrentParts resets it to null.
        /// </summary>
        private string selectedCategoryId;
        /// <summary>
        /// SaveChanges, ShouldShowEquipConfirmationDialog and the rename and delete dialogs read
        /// its members directly, so they depend on SetCurrentPresetAsync having assigned it.
        /// </summary>
        private AvatarGaragePresetData currentPreset;
        /// <summary>
        /// The last part passed to SelectedPartChanged; it can be a preview that differs from the
        /// part saved in currentPreset.
        /// </summary>
        private AvatarPartItem currentlySelectedPart;
        /// <summary>
        /// Taken from the address; when true SaveChangesAsync also writes the user's current avatar
        /// setup, not just the preset.
        /// </summary>
        private bool isCurrentPresetSelected;
        /// <summary>
        /// SetColorPickers resets it whenever a part is selected, the color controls update it only
        /// for owned parts, and SaveChanges prefers it over the part's first available color.
        /// </summary>
        private Color? selectedPartColor;

        public IScreenAddress Address { get; private set; }

        /// <summary>
        /// Returns a fixed minimum reference resolution for this screen's scaling.
        /// </summary>
        Vector2Int? IScaling.MinimumReferenceResolution => new Vector2Int(1344, 756);
        protected override bool ApplySafeLeftOffset => true;

        /// <summary>
        /// LoadViews reads coinsManager.GetBalance, so the managers are resolved from the IoC
        /// container here before the views load.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            coinsManager = IoC.Get<ICoinsManager>();
            featureFlagManager = IoC.Get<IFeatureFlagManager>();
        }

        /// <summary>
        /// Escape follows the back button's path, so it first leaves the parts view and closes the
        /// screen only from the category view.
        /// </summary>
        public override void OnEscape()
        {
            BackButtonClicked();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            // Keeps the back button offset and the bottom gradient size in step with the root's
            // resolved size.
            root.RegisterCallback<GeometryChangedEvent>(GeometryChanged);
            backButton = root.AssertQ<MenuButton>("BackButton");
            backButton.Set(null, "Images/Vector/icon-arrow-left", default);
            // Click and NavigationSubmitEvent share one handler so pointer and keyboard or gamepad
            // submit behave the same.
            backButton.RegisterCallback<ClickEvent>(_ => { BackButtonClicked(); });
            backButton.RegisterCallback<NavigationSubmitEvent>(_ => { BackButtonClicked(); });
            contentContainer = root.AssertQ("ContentContainer");
            garageSectionButtons = new GarageSectionButtons(root.AssertQ("GarageSectionButtons"), GarageSectionButtonType.MyGear);
            // Choosing presets closes this screen and opens the presets screen.
            garageSectionButtons.PresetsClicked += ShowPresetsScreen;
            avatarContainer = root.AssertQ("AvatarContainer");
            coinsLabel = root.AssertQ<Label>("CoinsAmount");

            // The spinner and the purchase overlay start hidden; UpdateLoading and PurchasePart
            // show them later.
            loadingSpinner = root.AssertQ<LoadingSpinner>("LoadingSpinner");
            loadingSpinner.SetDisplay(false);
            bottomGradient = root.AssertQ("BottomGradient");
            purchaseProgressOverlay = root.AssertQ("PurchaseOverlay");
            purchaseProgressOverlay.SetDisplay(false);

            LoadMenuView();
            LoadContentView();
            LoadAvatarView();
            LoadColorPickers();
            // UpdateLoading touches contentScrollView, avatarView, menuView and
            // garageSectionButtons, so it has to run after all four loaders.
            UpdateLoading();
            // Hides the menu view no matter which branch UpdateLoading took.
            menuView.SetDisplay(false);

            SetCoinsAmount(coinsManager.GetBalance());
        }

        /// <summary>
        /// A BasicScreenAddress is swapped for a default GarageScreenAddress; any other address
        /// type throws ArgumentOutOfRangeException before Address or any state changes.
        /// </summary>
        public void SetAddress(IScreenAddress address)
        {
            // A plain address (the menu's or the profile's Customization, a show-garage link…) opens the garage on the current avatar.
            if (address is BasicScreenAddress)
                address = new GarageScreenAddress();
            if (address is not GarageScreenAddress garageScreenAddress)
            {
                throw new ArgumentOutOfRangeException(nameof(address), $"For {GetType().Name} is expected address of {nameof(GarageScreenAddress)}");
            }

            // Stores the possibly converted address, then starts preset loading without awaiting
            // it, so SetAddress returns before the avatar is loaded.
            Address = address;
            isCurrentPresetSelected = garageScreenAddress.IsEditingCurrentAvatar;
            SetCurrentPresetAsync(garageScreenAddress.Preset).AsyncCall();
        }

        /// <summary>
        /// Picks the preset to edit and shows it as the preset's parts laid over the user's
        /// equipped setup, so parts the preset doesn't list stay as equipped.
        /// </summary>
        private async Task SetCurrentPresetAsync(AvatarGaragePresetData preset)
        {
            var initialSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync();
            // The builders below start from this DeepCopy rather than from initialSetup itself.
            var equippedSetup = initialSetup?.DeepCopy();

            try
            {
                var partPresets = await avatarInfoManager.GetCustomUserAvatarPresetsAsync();
                // Priority is the address's preset, then the custom preset whose Id matches the
                // equipped PresetId, then one built from the equipped setup; for example, with
                // custom presets A and B and PresetId B, preset B is used, and with PresetId C the
                // equipped setup becomes the preset.
                currentPreset = preset ?? partPresets.FirstOrDefault(p => p.Id == equippedSetup.PresetId) ?? equippedSetup.ToAvatarGaragePresetData();
                var setupWithChangedParts = new UserAvatarSetupBuilder(equippedSetup).WithChangedEquipmentParts(currentPreset.Parts).Build();
                avatarView.LoadAvatar(setupWithChangedParts);
                contentScrollView.SetCurrentPreset(currentPreset, isCurrentPresetSelected);
            }
            catch (Exception e)
            {
                // Any failure above is logged and the screen falls back to the equipped setup as
                // both preset and avatar.
                Log.Warn(e, "Setting current preset failed: {Message}", e.Message);
                currentPreset = equippedSetup.ToAvatarGaragePresetData();
                var newAvatarSetup = new UserAvatarSetupBuilder(equippedSetup).Build();
                avatarView.LoadAvatar(newAvatarSetup);
                contentScrollView.SetCurrentPreset(currentPreset, isCurrentPresetSelected);
            }
        }

        /// <summary>
        /// Close runs before navigation, so the avatar camera is closed before the presets screen
        /// opens.
        /// </summary>
        private void ShowPresetsScreen()
        {
            Close();
            Screens.NavigateTo(new BasicScreenAddress(ScreenType.SydenorPresetsScreen));
        }

        private void SetCoinsAmount(int amount)
        {
            // The "n0" format gives group separators and no decimals, e.g. 12345 shows as "12,345"
            // under an en-US culture.
            coinsLabel.text = amount.ToString("n0");
        }

        /// <summary>
        /// Shows the overlay, charges the part's Id and hides the overlay after either outcome; on
        /// success it also applies the part to the avatar and saves it into the preset, then shows
        /// a success toast, otherwise an error toast.
        /// </summary>
        public async void PurchasePart(AvatarPartItem part)
        {
            purchaseProgressOverlay.SetDisplay(true);
            var (_, exception) = await coinsManager.ChargePartAsync(part.Id);
            // Runs on both outcomes; it resets selectedPartColor through SetColorPickers, so
            // SaveChanges below stores the preset's saved color when this part is already in it,
            // else the part's first available color, else white.
            SelectedPartChanged(part, true);
            if (exception != null)
            {
                var toast = new Toast(I18n.General.Get("purchaseFailed"), ToastStyle.Error);
                toast.Show();
            }
            else
            {
                avatarInfoManager.ClearAsync().AsyncCall();
                avatarView.ChangePart(part).AsyncCall();
                SaveChanges(part);
                var toast = new Toast(I18n.General.Get("purchaseSuccessful"), ToastStyle.Success);
                toast.Show();
            }

            // The success-branch calls are not awaited, so the overlay can hide before the avatar
            // change and the save finish.
            purchaseProgressOverlay.SetDisplay(false);
        }

        /// <summary>
        /// When the selected owned part is not yet in the preset, a category change from the menu
        /// first asks whether to equip it; both dialog buttons still switch the category, and only
        /// confirm saves first.
        /// </summary>
        private void LoadMenuView()
        {
            menuView = new MenuView(root.AssertQ("MenuView"))
            {
                CategorySelected = categoryId =>
                {
                    if (ShouldShowEquipConfirmationDialog())
                    {
                        ShowEquipConfirmationDialog(() => SelectedCategoryChanged(categoryId, menuView));
                    }
                    else
                    {
                        SelectedCategoryChanged(categoryId, menuView);
                    }
                }
            };
        }

        private void LoadContentView()
        {
            // The four loading callbacks run in pairs, LoadingCategories then CategoriesLoaded and
            // LoadingParts then PartsLoaded, and each sets contentViewState before calling
            // UpdateLoading.
            contentScrollView = new ContentScrollView(root.AssertQ("ContentScrollView"), categoryTileTemplate, partTileTemplate)
            {
                LoadingCategories = () =>
                {
                    contentViewState = ContentViewState.LoadingCategories;
                    UpdateLoading();
                    // Passing contentScrollView as sender updates the menu view without echoing
                    // the selection back to the scroll view it came from.
                    SelectedCategoryChanged(null, contentScrollView);
                    avatarView.ShowPartDetails(false);
                    // Only the transition back to categories resets the avatar camera.
                    avatarView.ResetAvatarCamera();
                    colorPicker.SetDisplay(false);
                    colorSlider.SetDisplay(false);
                },
                CategoriesLoaded = () =>
                {
                    contentViewState = ContentViewState.ShowingCategories;
                    UpdateLoading();
                    avatarView.ShowPartDetails(false);
                    colorPicker.SetDisplay(false);
                    colorSlider.SetDisplay(false);
                    bottomGradient.RemoveFromClassList(FullOpacityClass);
                    ReScan();
                },
                LoadingParts = categoryId =>
                {
                    contentViewState = ContentViewState.LoadingParts;
                    UpdateLoading();
                    SelectedCategoryChanged(categoryId, contentScrollView);
                    avatarView.ShowPartDetails(false);
                    colorPicker.SetDisplay(false);
                    colorSlider.SetDisplay(false);
                },
                PartsLoaded = () =>
                {
                    contentViewState = ContentViewState.ShowingParts;
                    UpdateLoading();
                    // AvatarLoaded makes the mirror check, so part details appear once whichever
                    // of the parts or the avatar finishes last is ready.
                    avatarView.ShowPartDetails(avatarViewState == AvatarViewState.Ready);
                    bottomGradient.AddToClassList(FullOpacityClass);
                    ReScan();
                },
                SelectedPartChanged = SelectedPartChanged,
                FiltersOverlayToggled = ReScan,
                RenameButtonClicked = ShowRenameCurrentPresetDialog,
                DeleteButtonClicked = ShowDeleteCurrentPresetDialog
            };

            // The filter is looked up inside the scroll view's root, not the screen root.
            var filter = contentScrollView.Root.AssertQ<ContentFilter>("Filter");
            filter.StyleSheet = contentFilterStyleSheet;
        }

        private void LoadAvatarView()
        {
            avatarView = new AvatarView(root.AssertQ("AvatarView"))
            {
                LoadingAvatar = () =>
                {
                    avatarViewState = AvatarViewState.Loading;
                    UpdateLoading();
                    avatarView.ShowPartDetails(false);
                },
                AvatarLoaded = () =>
                {
                    avatarViewState = AvatarViewState.Ready;
                    UpdateLoading();
                    avatarView.ShowPartDetails(contentViewState == ContentViewState.ShowingParts);
                    ReScan();
                },
                IsFavouriteChanged = () => contentScrollView.RefreshCurrentTileIsFavourite(),
                EquipPart = SaveChanges
            };
        }

        private void ShowRenameCurrentPresetDialog()
        {
            // The dialog hands the entered text to RenameCurrentPreset when confirmed.
            var renameDialog = new InputFieldDialog(
                I18n.Get("GarageRenameCurrentPresetDialogTittle"),
                I18n.Get("GarageRenameCurrentPresetDialogDescription"),
                I18n.Get("GarageRenameCurrentPresetDialogButtonConfirm").ToUpper(),
                RenameCurrentPreset);
            ShowDialog(renameDialog);
        }

        /// <summary>
        /// Saves the whole preset under the new title; a preset without an Id is created on the
        /// backend by SaveChangesToCurrentPresetAsync.
        /// </summary>
        private void RenameCurrentPreset(string name)
        {
            currentPreset.Title = name;
            SaveChangesAsync().AsyncCall();
        }

        private void ShowDeleteCurrentPresetDialog()
        {
            // The current preset's title is filled into the text; confirm deletes and cancel has
            // no action.
            var alertDialog = new SimpleUitkDialog(
                I18n.Get("GarageDeleteCurrentPresetDialogTitle"),
                I18n.Get("GarageDeleteCurrentPresetDialogText", currentPreset.Title),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Danger,
                    I18n.Get("GarageDeleteCurrentPresetDialogButtonConfirm"),
                    DeleteCurrentPreset
                ),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("GarageDeleteCurrentPresetDialogButtonCancel")
                )
            );
            ShowDialog(alertDialog, true);
        }

        /// <summary>
        /// A preset without an Id has never been stored, so only presets with an Id are deleted
        /// remotely; in both cases the screen goes to the presets screen without awaiting the
        /// delete.
        /// </summary>
        private void DeleteCurrentPreset()
        {
            if (!string.IsNullOrEmpty(currentPreset.Id))
            {
                avatarInfoManager.DeleteCustomUserAvatarPreset(currentPreset.Id).AsyncCall();
            }

            ShowPresetsScreen();
        }

        /// <summary>
        /// Both color controls share SelectedColorChanged and start hidden; SetColorPickers shows
        /// at most one of them.
        /// </summary>
        private void LoadColorPickers()
        {
            colorPicker = new ColorPicker(root.AssertQ("ColorPicker"))
            {
                SelectedColorChanged = SelectedColorChanged
            };
            colorPicker.SetDisplay(false);

            colorSlider = root.AssertQ<ColorSlider>("ColorSlider");
            colorSlider.SelectedColorChanged = SelectedColorChanged;
            colorSlider.SetDisplay(false);
        }

        /// <summary>
        /// The avatar previews every color, but selectedPartColor, which SaveChanges reads, follows
        /// only owned parts; an unowned part keeps the value SetColorPickers chose.
        /// </summary>
        private void SelectedColorChanged(AvatarPartItem part, Color color)
        {
            avatarView.SetColor(part.Category, color);
            if (!part.Owned)
            {
                return; // do not save color if part is not purchased
            }

            selectedPartColor = color;
        }

        /// <summary>
        /// Null parts are ignored; an automatic selection only focuses the part on the avatar,
        /// while a user selection swaps it onto the avatar.
        /// </summary>
        private void SelectedPartChanged(AvatarPartItem part, bool selectedAutomatically)
        {
            if (part == null)
            {
                return;
            }

            currentlySelectedPart = part;
            // Runs before the avatar update so the avatar gets the color picked here.
            SetColorPickers(part);

            if (selectedAutomatically)
            {
                avatarView.FocusPart(part);
            }
            else
            {
                avatarView.ChangePart(part).AsyncCall();
            }
        }

        private void HideColorPickers()
        {
            colorSlider.SetDisplay(false);
            colorPicker.SetDisplay(false);
        }

        /// <summary>
        /// Sets selectedPartColor and chooses which color control, if any, to show; for example, a
        /// part with one available color keeps that color and hides both controls.
        /// </summary>
        private void SetColorPickers(AvatarPartItem part)
        {
            selectedPartColor = part?.AvailableColors?.Colors?.FirstOrDefault()?.ToUnityColor() ?? Color.white;
            if (part?.AvailableColors?.Colors == null || part.AvailableColors.Colors.Count <= 1)
            {
                HideColorPickers();
                return;
            }

            // Controls are shown only when the preset already has a part in this category; the
            // saved color is used only if it is this exact part.
            var savedPart = currentPreset.Parts?.FirstOrDefault(p => p.Category == part.Category);
            if (savedPart == null)
            {
                HideColorPickers();
                return;
            }

            // set saved color if part is equipped 
            if (savedPart.Id == part.Id)
            {
                selectedPartColor = savedPart?.Color?.ToUnityColor() ?? Color.white;
            }

            // Applies the chosen color to the avatar's category so the preview matches the
            // control's initial value.
            avatarView.SetColor(part.Category, selectedPartColor.Value);

            // Gradient colors use the slider and discrete colors use the picker, so exactly one of
            // them is shown from here.
            if (part.AvailableColors.IsGradient)
            {
                colorPicker.SetDisplay(false);
                colorSlider.Set(part, selectedPartColor.Value);
                colorSlider.SetDisplay(true);
            }
            else
            {
                colorSlider.SetDisplay(false);
                colorPicker.Set(part, selectedPartColor.Value);
                colorPicker.SetDisplay(true);
            }

            ReScan();
        }

        /// <summary>
        /// Content loading takes precedence over avatar loading: either loading state hides the
        /// avatar, content loading also hides the scroll view, and only when neither is loading are
        /// both shown and the menu buttons updated.
        /// </summary>
        private void UpdateLoading()
        {
            if (contentViewState is ContentViewState.LoadingCategories or ContentViewState.LoadingParts)
            {
                ShowFullScreenLoading();
                contentScrollView.SetDisplay(false);
                // Setting visible rather than display keeps the avatar view's layout space while
                // it is hidden.
                avatarView.Root.visible = false;
            }
            else if (avatarViewState is AvatarViewState.Loading)
            {
                ShowAvatarLoading();
                contentScrollView.SetDisplay(true);
                avatarView.Root.visible = false;
            }
            else
            {
                loadingSpinner.SetDisplay(false);
                contentScrollView.SetDisplay(true);
                avatarView.Root.visible = true;
                UpdateMenuButtons();
            }
        }

        /// <summary>
        /// Category states show the section buttons and part states show the menu view, so at most
        /// one of the two is displayed.
        /// </summary>
        private void UpdateMenuButtons()
        {
            if (contentViewState is ContentViewState.LoadingCategories or ContentViewState.ShowingCategories)
            {
                menuView.SetDisplay(false);
                garageSectionButtons.SetDisplay(true);
            }
            else
            {
                menuView.SetDisplay(true);
                garageSectionButtons.SetDisplay(false);
            }
        }

        private void ShowFullScreenLoading()
        {
            // Adding the spinner to a new parent takes it out of its previous one, so one spinner
            // serves both positions.
            contentContainer.Add(loadingSpinner);
            loadingSpinner.SetDisplay(true);
        }

        private void ShowAvatarLoading()
        {
            avatarContainer.Add(loadingSpinner);
            loadingSpinner.SetDisplay(true);
        }

        /// <summary>
        /// For example, a root 1200 high and 1000 wide puts the back button 40 from the top and
        /// makes the gradient 2000 wide with margins of -1000 on each side, keeping it centred;
        /// below 1080 high the top offset is 10.
        /// </summary>
        private void GeometryChanged(GeometryChangedEvent evt)
        {
            backButton.style.top = root.resolvedStyle.height >= 1080 ? 40 : 10;
            const float gradientSizeMultiplier = 2;
            var newWidth = root.resolvedStyle.width * gradientSizeMultiplier;
            bottomGradient.style.width = newWidth;
            bottomGradient.style.marginLeft = -newWidth / 2;
            bottomGradient.style.marginRight = -newWidth / 2;
        }

        /// <summary>
        /// A repeat of the current category does nothing; otherwise any unsaved preview is reset,
        /// the views other than the sender are told, and the new id is stored.
        /// </summary>
        private void SelectedCategoryChanged(string categoryId, object sender)
        {
            if (selectedCategoryId == categoryId)
            {
                return;
            }

            // Runs while selectedCategoryId still holds the category being left.
            CheckResetNonEquippedPart();

            if (sender != contentScrollView)
            {
                contentScrollView.SetSelectedCategory(categoryId).AsyncCall();
            }

            if (sender != menuView)
            {
                menuView.SetSelectedCategory(categoryId);
            }

            selectedCategoryId = categoryId;
            ReScan();
        }

        /// <summary>
        /// Compares the preset's saved part for selectedCategoryId, which here is still the
        /// category being left, with the part currently selected; for example, preset hat H1 while
        /// H2 is previewed reloads the avatar with H1.
        /// </summary>
        private void CheckResetNonEquippedPart()
        {
            // We need to reset the part to the saved one if player is not intentionally selecting
            // a new part but reselecting a saved one, e.g., he's equipping it
            if (string.IsNullOrEmpty(selectedCategoryId))
            {
                return;
            }

            var newlySelectedPart = currentPreset?.Parts?.FirstOrDefault(p => p.Category == selectedCategoryId);
            if (newlySelectedPart == null)
            {
                // no part from the newly selected category was saved as the equipped one, thus nothing to reset
                return;
            }

            if (currentlySelectedPart?.Id == newlySelectedPart.Id)
            {
                // newly selected part is the same as the currently selected one, thus nothing to reset (might be 2 different colors)
                return;
            }

            // Rebuilds the avatar from currentPreset alone, dropping the previewed part.
            var avatarSetup = new UserAvatarSetupBuilder().WithGaragePreset(currentPreset).Build();
            avatarView.LoadAvatar(avatarSetup);
        }

        /// <summary>
        /// From the category view the screen closes; from a parts view it returns to categories,
        /// asking to equip an owned unequipped part first.
        /// </summary>
        private void BackButtonClicked()
        {
            if (contentViewState is ContentViewState.LoadingCategories or ContentViewState.ShowingCategories)
            {
                Close();
            }
            else
            {
                if (ShouldShowEquipConfirmationDialog())
                {
                    ShowEquipConfirmationDialog(LoadCategoriesWithCurrentParts);
                }
                else
                {
                    LoadCategoriesWithCurrentParts();
                }
            }
        }

        /// <summary>
        /// True only for an owned selected part whose Id is not in the preset's parts, e.g. owned
        /// jacket J2 selected while the preset holds J1.
        /// </summary>
        private bool ShouldShowEquipConfirmationDialog()
        {
            if (currentlySelectedPart == null)
            {
                return false; // no part was selected
            }

            if (!currentlySelectedPart.Owned)
            {
                return false; // part is not owned
            }

            if (currentPreset.Parts.FirstOrDefault(p => p.Id.Equals(currentlySelectedPart.Id)) != null)
            {
                return false; // part is already equipped
            }

            return true;
        }

        /// <summary>
        /// loadContentAction runs for both buttons; confirm first saves the selected part into the
        /// preset.
        /// </summary>
        private void ShowEquipConfirmationDialog(Action loadContentAction)
        {
            var alertDialog = new SimpleUitkDialog(
                I18n.Get("GarageConfirmEquipDialogTitle"),
                I18n.Get("GarageConfirmEquipDialogText", currentlySelectedPart.Title),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Highlight,
                    I18n.Get("GarageConfirmEquipDialogButtonConfirm"),
                    () =>
                    {
                        SaveChanges(currentlySelectedPart);
                        loadContentAction?.Invoke();
                    }
                ),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("GarageConfirmEquipDialogButtonCancel"),
                    loadContentAction
                )
            );
            ShowDialog(alertDialog, true);
        }

        private void LoadCategoriesWithCurrentParts()
        {
            // Load categories with parts from the current preset
            contentScrollView.LoadCategoriesWithCurrentParts();

            // Load avatar with configuration from current preset
            var setup = new UserAvatarSetupBuilder().WithChangedParts(currentPreset.Parts).Build();
            avatarView.LoadAvatar(setup);

            // Clearing the selection means the next category pick is not treated as a repeat by
            // SelectedCategoryChanged.
            selectedCategoryId = null;
        }

        /// <summary>
        /// Sets directional navigation targets for each element; the Or pairs join menuView with
        /// garageSectionButtons and colorPicker with colorSlider, since the code shows at most one
        /// of each pair at a time.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = backButton;
            backButton.Navigation(navigation).Down(menuView, garageSectionButtons, contentScrollView).Right(contentScrollView);
            menuView.AutoNestedNavigation(navigation, backButton, default, default, contentScrollView);
            garageSectionButtons.AutoNestedNavigation(navigation, backButton, default, default, contentScrollView);
            contentScrollView.SetNavigation(navigation, backButton, default, menuView.Or(garageSectionButtons).Or(backButton), avatarView);
            avatarView.AutoNestedNavigation(navigation, colorPicker.Or(colorSlider), default, contentScrollView, colorPicker.Or(colorSlider));
            colorPicker.AutoNestedNavigation(navigation, default, avatarView, contentScrollView, contentScrollView);
            colorSlider.NavigationElement.Navigation(navigation).
                Down(avatarView).
                Left(contentScrollView).
                Right(contentScrollView);
        }

        /// <summary>
        /// Closes the avatar camera before the base close.
        /// </summary>
        public override void Close()
        {
            avatarView.CloseAvatarCamera();
            base.Close();
        }

        /// <summary>
        /// The stored color is selectedPartColor if set, else the part's first available color
        /// string, else white; the preset is updated in memory at once and saved without awaiting.
        /// </summary>
        private void SaveChanges(AvatarPartItem part)
        {
            var newPart = new AvatarPart
            {
                Id = part.Id,
                Category = part.Category,
                Color = selectedPartColor?.ToUnityColorString() ?? part?.AvailableColors?.Colors?.FirstOrDefault() ?? Colors.White.ToUnityColorString()
            };

            currentPreset.ReplacePart(newPart);
            SaveChangesAsync().AsyncCall();
        }

        /// <summary>
        /// The preset is always saved first; the user's current setup is updated only when editing
        /// the current avatar.
        /// </summary>
        private async Task SaveChangesAsync()
        {
            // update equipped preset
            await SaveChangesToCurrentPresetAsync();

            // update current user setup
            if (isCurrentPresetSelected)
            {
                await SaveChangesToCurrentSetupAsync();
            }

            // rescan components, but with small delay to make sure that the preset list is updated - only visual purposes
            root.schedule.Execute(() => ReScan()).StartingIn(100);
        }

        /// <summary>
        /// A preset without an Id is created and its new Id kept, so later saves update it instead
        /// of creating another; then a Done message carries a setup built from the preset's parts
        /// with no previous setup.
        /// </summary>
        private async Task SaveChangesToCurrentPresetAsync()
        {
            if (string.IsNullOrEmpty(currentPreset.Id))
            {
                var presetId = await avatarInfoManager.CreateCustomUserAvatarPreset(currentPreset.Title, currentPreset.Parts, currentPreset.OriginalPresetId);
                currentPreset.Id = presetId;
            }
            else
            {
                await avatarInfoManager.UpdateCustomUserAvatarPreset(currentPreset.Id, currentPreset.Title, currentPreset.Parts, currentPreset.OriginalPresetId);
            }

            var presetSetup = new UserAvatarSetupBuilder().WithChangedParts(currentPreset.Parts).Build();
            var presetChangedMessage = new UserAvatarSetupChangedMessage(presetSetup, null, UserAvatarSetupChangedMessage.Status.Done);
            messenger.PublishOnUIThread(presetChangedMessage);
            contentScrollView.SetCurrentPreset(currentPreset, isCurrentPresetSelected);
        }

        /// <summary>
        /// Reads the latest current setup, points its PresetId at this preset and overlays copies
        /// of the preset's parts, announcing Started before the backend call.
        /// </summary>
        private async Task SaveChangesToCurrentSetupAsync()
        {
            var initialSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync();
            initialSetup.PresetId = currentPreset.Id;

            var builder = new UserAvatarSetupBuilder(initialSetup);
            foreach (var part in currentPreset.Parts)
            {
                builder.WithChangedPart(part.DeepCopy());
            }

            var newSetup = builder.Build();

            // parts are changed, but user setup is not updated yet - sending message to update avatar
            var avatarChangedMessage = new UserAvatarSetupChangedMessage(newSetup, initialSetup, UserAvatarSetupChangedMessage.Status.Started);
            messenger.PublishOnUIThread(avatarChangedMessage);

            // Any exception from the backend is caught and reported only through the Failed
            // message, which carries the locally built setup.
            try
            {
                newSetup = await avatarInfoManager.SetCurrentAvatarSetupAsync(newSetup);
                // current user avatar setup successfully updated
                avatarChangedMessage = new UserAvatarSetupChangedMessage(newSetup, initialSetup, UserAvatarSetupChangedMessage.Status.Done);
                messenger.PublishOnUIThread(avatarChangedMessage);
            }
            catch
            {
                // saving new user avatar setup failed, notify that saving failed and revert back to the initial avatar
                avatarChangedMessage = new UserAvatarSetupChangedMessage(newSetup, initialSetup, UserAvatarSetupChangedMessage.Status.Failed);
                messenger.PublishOnUIThread(avatarChangedMessage);
            }
        }

        /// <summary>
        /// Returns true for categories of type "avatar" and for the ids "head" and "hair"; every
        /// other category is kept.
        /// </summary>
        public static bool SkipCategory(AvatarCategoryData category)
        {
            if (category.CategoryType == "avatar") // exclude avatar base part
            {
                return true;
            }

            return category.Id == "head" || category.Id == "hair";
        }

        // Events
        void IHandle<CoinsUpdatedMessage>.Handle(CoinsUpdatedMessage message)
        {
            // Shows the new balance pushed by the coins manager.
            SetCoinsAmount(message.NewAmount);
        }

        void IAddressableScreen.RequestContainerUpdate()
        {
            // Not yet used
        }
    }
}
