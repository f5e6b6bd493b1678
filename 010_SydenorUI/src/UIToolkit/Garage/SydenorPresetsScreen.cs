/*
 * Lists the user's avatar presets for their current gender, previews the chosen one on a shared
 * rendered rider, and equips it by saving a renamed custom copy. Awake resolves the two avatar
 * managers, LoadViews binds elements and buttons and then starts SetupPresets without awaiting it.
 * SetupPresets loads the current setup, builds one tile per preset into idToPreset and previews
 * and selects the first one. SelectTile and the equip button both work from
 * currentlySelectedPresetId, and every preview or equip is built on top of currentSetup. Close
 * destroys the shared rider view before leaving, on every exit path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Assets.Scripts.UI.UIToolkit.Garage.Tiles;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route.Content;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Models;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Garage.Common;
using Sydenor.UI.UIToolkit.Garage.Menu;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage
{
    public class SydenorPresetsScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Filled once in SetupPresets, keyed by preset Id; Dictionary.Add throws on a duplicate
        /// Id, which SetupPresetsLoggedAsync then logs before hiding the spinner.
        /// </summary>
        private readonly Dictionary<string, (AvatarPresetData, SydenorPresetTile)> idToPreset = new();
        
        [SerializeField] private VisualTreeAsset presetTileTemplate;

        private MenuButton backButton;
        private VisualElement loadingSpinner;
        private VisualElement contentContainer;
        private VisualElement presetTilesContainer;
        private VisualElement avatarContainer;
        private Button customPresetsButton;
        private GarageSectionButtons garageSectionButtons;
        private Button equipButton;
        private Label presetTitle;
        private Label presetDescription;
        
        private IAvatarInfoManager avatarInfoManager;
        private IUserAvatarManager userAvatarManager;
        private RenderedRiderModelView renderRider;
        
        /// <summary>
        /// The setup loaded in SetupPresets; previews and the equipped copy both start from it, and
        /// SaveUserAvatarPresetAsync deep-copies it as the "before" state.
        /// </summary>
        private UserAvatarSetup currentSetup;
        /// <summary>
        /// Set by SetupPresets to the first preset and then by SelectTile; SelectTile and
        /// EquipPresetAsync look it up in idToPreset and skip their tile work when no entry
        /// matches.
        /// </summary>
        private string currentlySelectedPresetId = string.Empty;

        protected override void Awake()
        {
            base.Awake();
            
            // Resolved once here from the Caliburn.Micro container and used by SetupPresets,
            // EquipPresetAsync and SaveUserAvatarPresetAsync.
            this.avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            this.userAvatarManager = IoC.Get<IUserAvatarManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            this.backButton = this.root.AssertQ<MenuButton>("BackButton");
            // Icon-only button: the label argument is null.
            this.backButton.Set(null, "Images/Vector/icon-arrow-left", default);
            // Both pointer clicks and navigation submit close the screen, so it can be left
            // without a mouse.
            this.backButton.RegisterCallback<ClickEvent>(_ => this.Close());
            this.backButton.RegisterCallback<NavigationSubmitEvent>(_ => this.Close());
            
            this.loadingSpinner = this.root.AssertQ("LoadingSpinner");
            this.contentContainer = this.root.AssertQ("ContentContainer");
            this.presetTilesContainer = this.root.AssertQ("PresetTilesContainer");
            this.avatarContainer = this.root.AssertQ("AvatarContainer");
            this.customPresetsButton = this.root.AssertQ<Button>("CustomPresetsButton");
            this.garageSectionButtons = new GarageSectionButtons(this.root.AssertQ("GarageSectionButtons"), GarageSectionButtonType.Presets);
            this.equipButton = this.root.AssertQ<Button>("EquipButton");
            this.presetTitle = this.root.AssertQ<Label>("PresetTitle");
            this.presetDescription = this.root.AssertQ<Label>("PresetDescription");
            
            // The shared rider view is destroyed in Close, so this reference is only valid while
            // the screen is open.
            this.renderRider = RenderedRiderModelView.SharedInstance;
            
            this.customPresetsButton.Clicked(this.ShowCustomPresetsScreen);
            this.garageSectionButtons.MyGearClicked += this.ShowGarageScreen;
            // The lambda reads currentlySelectedPresetId when clicked, so it equips whatever tile
            // is selected at that moment.
            this.equipButton.Clicked(() => this.EquipPresetAsync(this.currentlySelectedPresetId).AsyncCall());

            // The spinner stays up until SetupPresets finishes building the tiles and the first
            // preview, or fails.
            this.ToggleLoading(true);
            
            try
            {
                // SetupPresets is not awaited here; the wrapper logs its failures and hides the
                // spinner, so this catch only sees exceptions from starting it.
                this.SetupPresetsLoggedAsync().AsyncCall();
            }
            catch (Exception e)
            {
                Log.Error(e, "Error loading presets, cause; {Message}", e.Message);
                // Rethrown after logging so the failure still reaches the caller of LoadViews.
                throw;
            }
        }

        private async Task SetupPresetsLoggedAsync()
        {
            try
            {
                await this.SetupPresets();
            }
            catch (Exception e)
            {
                Log.Error(e, "Error loading presets, cause; {Message}", e.Message);
                // Showing the content again reveals whatever tiles were added before the failure.
                this.ToggleLoading(false);
            }
        }

        private void ShowCustomPresetsScreen()
        {
            // Close runs first so the shared rider is destroyed before the next screen opens.
            this.Close();
            Screens.NavigateTo(new BasicScreenAddress(ScreenType.AvatarPresets));
        }

        private void ShowGarageScreen()
        {
            this.Close();
            Screens.NavigateTo(new GarageScreenAddress());
        }

        public override void OnEscape()
        {
            this.Close();
        }
        
        public override void Close()
        {
            RenderedRiderModelView.DestroySharedInstanceImmediate();
            base.Close();
        }

        private async Task SetupPresets()
        {
            // The rider shows the user's current setup while the preset list is still loading.
            var setup = await this.avatarInfoManager.GetCurrentUserAvatarSetupAsync();
            this.currentSetup = setup;
            
            await this.renderRider.Setup(this.currentSetup);

            var allPresets = await this.userAvatarManager.GetUserAvatarPresets();
            var currentGender = await this.userAvatarManager.GetUserAvatarGenderAsync();
            // Keeps presets whose Gender equals the current gender's Code.
            var allGenderedPresets = allPresets.Where(p => p.Gender.Equals(currentGender.Code)).ToList();
            // Uses the current setup's PresetId to decide which preset the First() calls below
            // return, which is then previewed and selected.
            allGenderedPresets.MoveToFront(p => p.Id.Equals(this.currentSetup.PresetId));

            foreach (var presetData in allGenderedPresets)
            {
                var presetTile = this.presetTileTemplate.Instantiate();
                this.presetTilesContainer.Add(presetTile);
                
                var preset = new SydenorPresetTile(presetTile);
                preset.Set(presetData.Title, presetData.IconUrl);
                preset.ToggleSelected(false);
                // Each iteration's foreach variable is captured, so every tile selects its own
                // preset Id.
                preset.TileClicked += _ => this.SelectTile(presetData.Id);
                
                this.idToPreset.Add(presetData.Id, (presetData, preset));
            }
            
            this.renderRider.AutoResize();
            // Attached after the tiles are added, before the first preview is awaited.
            this.renderRider.SetRenderTargetToVisualElement(this.avatarContainer);
            
            // First() throws InvalidOperationException when no preset matches the gender; the
            // wrapper catches it, logs it and hides the spinner.
            await this.SetPresetView(allGenderedPresets.First());

            // The first tile is marked selected only after its preview has finished rendering.
            if (this.idToPreset.TryGetValue(allGenderedPresets.First().Id, out var firstPreset))
            {
                firstPreset.Item2.ToggleSelected(true);
                this.currentlySelectedPresetId = allGenderedPresets.First().Id;
            }
            
            this.ToggleLoading(false);
            this.ReScan();
        }

        private void ToggleLoading(bool isLoading)
        {
            this.loadingSpinner.SetDisplay(isLoading);
            // The spinner and the content are always toggled in opposite directions.
            this.contentContainer.SetDisplay(!isLoading);
        }

        private void SelectTile(string id)
        {
            // The old tile is cleared before the new one is marked, so at most one tile shows as
            // selected.
            if (this.idToPreset.TryGetValue(this.currentlySelectedPresetId, out var currentlySelectedPreset))
            {
                currentlySelectedPreset.Item2.ToggleSelected(false);
            }

            // For an unknown id the old tile stays cleared and currentlySelectedPresetId is left
            // unchanged.
            if (this.idToPreset.TryGetValue(id, out var selectedPreset))
            {
                selectedPreset.Item2.ToggleSelected(true);
                this.currentlySelectedPresetId = id;

                // Not awaited: the tile highlight changes immediately while the rider re-renders
                // in the background.
                this.SetPresetView(selectedPreset.Item1).AsyncCall();
            }
        }

        private async Task EquipPresetAsync(string id)
        {
            // An unknown id returns before the spinner is shown, so the screen stays usable.
            if (!this.idToPreset.TryGetValue(id, out var preset))
            {
                return;
            }
            
            this.ToggleLoading(true);
            try
            {
                var (sourcePreset, _) = preset;
                
                // Starts from currentSetup and swaps in the preset's equipment parts, the same way
                // SetPresetView builds its preview.
                var equippedSetup = new UserAvatarSetupBuilder(this.currentSetup)
                    .WithChangedEquipmentParts(sourcePreset.Parts)
                    .Build();
                
                var garagePreset = equippedSetup.ToAvatarGaragePresetData();
                garagePreset.Title = I18n.Get("GaragePresetCopyName", sourcePreset.Title);
                // The Id returned by the manager replaces the copy's Id, because
                // SaveUserAvatarPresetAsync uses it as the new setup's PresetId.
                garagePreset.Id = await this.avatarInfoManager.CreateCustomUserAvatarPreset(garagePreset.Title, garagePreset.Parts,
                    garagePreset.OriginalPresetId);

                await this.SaveUserAvatarPresetAsync(garagePreset);
                
                // Reached after saving even when the save failed, since SaveUserAvatarPresetAsync
                // handles its own exceptions.
                this.Close();
                Screens.NavigateTo(new BasicScreenAddress(ScreenType.AvatarPresets));
            }
            catch (Exception e)
            {
                // On failure the user stays on this screen with the content shown again.
                Log.Warn(e, "Error equipping preset, cause: {Message}", e.Message);
                this.ToggleLoading(false);
            }
        }
        
        /// <summary>
        /// Publishes Started, applies the setup, then publishes Done with the returned setup or
        /// Failed with the requested one; exceptions end here.
        /// </summary>
        private async Task SaveUserAvatarPresetAsync(AvatarGaragePresetData garagePresetData)
        {
            // Taken before any change so all three messages carry the same starting setup.
            var initialSetup = this.currentSetup.DeepCopy();
            var newSetup = new UserAvatarSetup()
            {
                PresetId = garagePresetData.Id,
                Parts = new List<AvatarPart>(garagePresetData.Parts),
            };
            var message = new UserAvatarSetupChangedMessage(
                newSetup,
                initialSetup,
                UserAvatarSetupChangedMessage.Status.Started);
            
            this.messenger.PublishOnUIThread(message);
            
            try
            {
                newSetup = await this.avatarInfoManager.SetCurrentAvatarSetupAsync(newSetup);
                
                message = new UserAvatarSetupChangedMessage(
                    newSetup,
                    initialSetup,
                    UserAvatarSetupChangedMessage.Status.Done);
                
                this.messenger.PublishOnUIThread(message);
            }
            catch
            {
                message = new UserAvatarSetupChangedMessage(
                    newSetup,
                    initialSetup,
                    UserAvatarSetupChangedMessage.Status.Failed);
                
                this.messenger.PublishOnUIThread(message);
            }
        }

        private async Task SetPresetView(AvatarPresetData presetData)
        {
            // Upper-cased for display only; the stored preset title is unchanged.
            this.presetTitle.text = presetData.Title.ToUpper();
            this.presetDescription.text = presetData.Description;
            
            // Always built from currentSetup rather than the last preview, so parts from an
            // earlier previewed preset don't carry over.
            var equippedSetup = new UserAvatarSetupBuilder(this.currentSetup)
                .WithChangedEquipmentParts(presetData.Parts)
                .Build();
            
            await this.renderRider.Setup(equippedSetup);
        }
        
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = this.backButton;
            
            // Only elements that are focusable at the time of this query get their four directions
            // set to root.
            var everyElement = this.root.Query().Where(x => x.focusable).ToList();
            foreach (var element in everyElement)
            {
                element.Navigation(navigation)
                    .Left(this.root)
                    .Right(this.root)
                    .Up(this.root)
                    .Down(this.root);
            }
        }
    }
}
