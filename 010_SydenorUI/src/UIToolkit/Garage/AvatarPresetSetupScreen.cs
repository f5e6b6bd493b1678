/*
 * Shows the user's custom avatar presets for the current avatar gender in a horizontal list, with
 * thumbnails, and lets the user apply a preset, edit one, start a new one, or jump to other garage
 * screens. LoadViews wires up the buttons and starts InitScrollView. InitScrollView loads and
 * copies the current setup, prepares the shared rendered rider, builds the preset list and hands
 * it to AvatarPresetSetupScrollView, which calls back into LoadPresetData for thumbnails and into
 * the select and edit handlers. The isScreenClosed flag is set by Close and checked after awaits,
 * so pending async work stops once the screen is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Assets.Scripts.UI.UIToolkit.Garage;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Content;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Models;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Garage.Common;
using Sydenor.UI.UIToolkit.Garage.Menu;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using IEnumerable = System.Collections.IEnumerable;
using MenuView = Sydenor.UI.UIToolkit.Garage.Menu.MenuView;

namespace Sydenor.UI.UIToolkit.Garage
{
    public class AvatarPresetSetupScreen : UitkScreen, IScaling<DashboardScaling>
    {
        [SerializeField]
        VisualTreeAsset presetTemplate;
        
        MenuButton  backButton;
        private GarageSectionButtons   garageSectionButtons;
        ScrollView     list;
        VisualElement  createPreset;
        VisualElement  editAvatar;
        Button         sydenorPresetsButton;

        /// <summary>
        /// Backing list for the scroll view: every index the view passes to LoadPresetData,
        /// SetUserAvatarPreset and EditUserAvatarPreset points into this list, so its order must
        /// stay as it was when Init was called.
        /// </summary>
        readonly List<AvatarGaragePresetData> genderFilteredPresets = new();
        
        /// <summary>
        /// Count of one, so only one thumbnail renders at a time, because every render reuses the
        /// single shared RenderedRiderModelView.
        /// </summary>
        readonly SemaphoreSlim loadPresetSemaphore = new(1, 1);
        
        readonly AvatarPresetSetupScrollView avatarSetupScrollView = new();
        
        private IAvatarInfoManager avatarInfoManager;
        private IUserAvatarManager userAvatarManager;
        
        private IAssetInstanceManager assetInstanceManager;
        RenderedRiderModelView renderRider;
        
        /// <summary>
        /// Working copy of the active setup. Selecting a preset replaces it, and InitScrollView may
        /// rewrite its PresetId to the default preset's id.
        /// </summary>
        private UserAvatarSetup currentUserSetup;
        protected override bool ApplySafeLeftOffset => true;

        private VisualElement loadingSpinner;
        
        protected override void Awake()
        {
            base.Awake();
            
            avatarInfoManager = Caliburn.Micro.IoC.Get<IAvatarInfoManager>();
            userAvatarManager = Caliburn.Micro.IoC.Get<IUserAvatarManager>();
            assetInstanceManager = Caliburn.Micro.IoC.Get<IAssetInstanceManager>();

            // Creates a dispatcher only when the scene has none, and keeps it alive across scene
            // loads with DontDestroyOnLoad.
            if (FindFirstObjectByType<UnityMainThreadDispatcher>() == null)
            {
                var dispatcherObject = new GameObject("UnityMainThreadDispatcher");
                DontDestroyOnLoad(dispatcherObject);
                dispatcherObject.AddComponent<UnityMainThreadDispatcher>();
            }
        }

        /// <summary>
        /// Set only by Close and never cleared. InitScrollView and LoadPresetData check it after
        /// each await so they stop work once the screen is gone.
        /// </summary>
        private bool isScreenClosed;

        public override void OnEscape()
        {
            Close();
        }

        public override void Close()
        {
            // The flag is set before the shared rider is destroyed, so continuations that resume
            // later return early instead of using the destroyed instance.
            isScreenClosed = true;
            RenderedRiderModelView.DestroySharedInstanceImmediate();
            base.Close();
            // Unloading comes last, once the rider is destroyed and the screen is closed and no
            // longer holds the assets.
            assetInstanceManager.UnloadUnusedAssets();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            loadingSpinner = root.AssertQ("LoadingSpinner");
            
            backButton = root.AssertQ<MenuButton>("BackButton");
            backButton.Set(null, "Images/Vector/icon-arrow-left", default);
            backButton.RegisterCallback<ClickEvent>(_ => Close());
            backButton.RegisterCallback<NavigationSubmitEvent>(_ => Close());
            
            garageSectionButtons = new GarageSectionButtons(root.AssertQ("GarageSectionButtons"), GarageSectionButtonType.Presets);
            garageSectionButtons.MyGearClicked += ShowGarageScreen;
            
            list = root.AssertQ<ScrollView>("List");
            list.mode = ScrollViewMode.Horizontal;
            
            // The list stays hidden, with the spinner showing, until InitScrollView has filled it
            // and waited one frame.
            list.style.display = DisplayStyle.None;
            
            createPreset = root.AssertQ("CreatePreset");
            createPreset.Clicked(ShowCreatePresetDialog);
            
            editAvatar =  root.AssertQ("EditAvatar");
            editAvatar.Clicked(ShowEditAvatarScreen);
            
            sydenorPresetsButton = root.AssertQ<Button>("SydenorPresetsButton");
            sydenorPresetsButton.Clicked(ShowSydenorPresetsScreen);

            // Runs without being awaited, so LoadViews returns at once while the presets load in
            // the background.
            InitScrollView().AsyncCall();
        }
        
        private void ShowGarageScreen()
        {
            Close();
            
            Screens.NavigateTo(new GarageScreenAddress());
        }

        private void ShowEditAvatarScreen()
        {
            Close();
            Screens.NavigateTo(new BasicScreenAddress(ScreenType.Garage));
        }

        private void ShowCreatePresetDialog()
        {
            InputFieldDialog dialog = new InputFieldDialog(
                I18n.Get("GarageCreateNewPresetDialogTitle"),
                I18n.Get("GarageCreateNewPresetDialogDescription"),
                I18n.Get("GarageCreateNewPresetDialogConfirmButton").ToUpper(),
                CreatePreset );
            
            ShowDialog(dialog);
        }

        /// <summary>
        /// Closes first, then opens the garage with a new preset. If InitScrollView has not loaded
        /// the setup yet, the new preset starts with an empty parts list.
        /// </summary>
        private void CreatePreset(string name)
        {
            Close();

            // copy the preset of the current avatar to create a new one
            var newPresetData = new AvatarGaragePresetData
            {
                Title = name,
                Parts = currentUserSetup?.DeepCopy().Parts ?? new System.Collections.Generic.List<AvatarPart>()
            };
            IScreenAddress newRoute = new GarageScreenAddress(newPresetData);
            Screens.NavigateTo(newRoute);
        }

        private void ShowSydenorPresetsScreen()
        {
            Close();

            Screens.NavigateTo(new BasicScreenAddress(ScreenType.SydenorPresetsScreen));
        }

        private async Task InitScrollView()
        {
            // The setup is deep-copied so later changes to PresetId and parts on this screen do
            // not change the object the manager returned.
            currentUserSetup = (await avatarInfoManager.GetCurrentUserAvatarSetupAsync()).DeepCopy();
            
            if (isScreenClosed)
            {
                return;
            }
            
            // The rider is the shared instance, the same one that Close destroys and that
            // LoadPresetData re-sets up for each thumbnail.
            renderRider = RenderedRiderModelView.SharedInstance;
            await renderRider.Setup(currentUserSetup);
            
            if (isScreenClosed)
            {
                return;
            }
            renderRider.StopAtPose();

            var createdPresets = await avatarInfoManager.GetCustomUserAvatarPresetsAsync();
            
            var currentGender = await userAvatarManager.GetUserAvatarGenderAsync();
            
            if (isScreenClosed)
            {
                return;
            }

            genderFilteredPresets.Clear();
            // A default preset built from the current setup is added when there are no custom
            // presets, or when none has the current PresetId. For example, with saved presets A
            // and B and a current id of C, the list starts as [default], and A and B are added
            // after it if their gender matches. The default preset skips the gender filter.
            if (createdPresets.IsNullOrEmpty() || createdPresets.Any(p => p.Id == currentUserSetup.PresetId) == false)
            {
                // use current setup as default if it doesn't exists within available ones
                var defaultCustomPreset = currentUserSetup.ToDefaultAvatarGaragePresetData();
                defaultCustomPreset.Title = I18n.Get("GarageDefaultPresetTitle");
                
                // set preset id to be same as the default custom one
                currentUserSetup.PresetId = defaultCustomPreset.Id;
                genderFilteredPresets.Add(defaultCustomPreset);
            }
            
            genderFilteredPresets.AddRange(createdPresets.Where(p => p.Gender == currentGender.Code).ToList());
            
            // The active preset ends up first, whether it is the default one or a saved custom
            // one.
            genderFilteredPresets.MoveToFront(p => p.Id == currentUserSetup.PresetId);
            
            list.Clear();

            avatarSetupScrollView.Init(list, presetTemplate, genderFilteredPresets, LoadPresetData, currentUserSetup.PresetId);

            // Subscribed once, because LoadViews starts InitScrollView only once.
            avatarSetupScrollView.ItemSelectClicked += SetUserAvatarPreset;
            avatarSetupScrollView.ItemEditClicked += EditUserAvatarPreset;
            
            // Waits a frame so the list is laid out before it becomes visible.
            await UnityAwaiter.WaitForEndOfFrame();
            
            list.style.display = DisplayStyle.Flex;
            loadingSpinner.SetDisplay(false);
            
            ReScan();
        }

        /// <summary>
        /// This is async void because it is an event handler. A failed backend save is caught below
        /// and sent out as a Failed message, so it never leaves this method.
        /// </summary>
        private async void SetUserAvatarPreset(int index)
        {
            ReScan();
            // An index past the end of the list is ignored.
            if (genderFilteredPresets.Count <= index)
            {
                return;
            }
            
            // create a working copy out of relevant setup and set the UserAvatarSetup
            AvatarGaragePresetData selectedPreset = genderFilteredPresets[index];
            UserAvatarSetup initialSetup = currentUserSetup.DeepCopy();
            
            UserAvatarSetup workingSetup = new UserAvatarSetup
            {
                PresetId = "default_custom_preset".Equals(selectedPreset.Id) ? selectedPreset.OriginalPresetId : selectedPreset.Id, // default custom presets have OriginalPresetId as mpPresetId 
                Parts = new System.Collections.Generic.List<AvatarPart>(selectedPreset.Parts)
            };
            // Replaced before the save, so thumbnails and edits made later use the selected parts
            // even if the save fails.
            currentUserSetup = workingSetup;
            
            // to gain performance and reactivity, always publish changes from working setup
            UserAvatarSetupChangedMessage statusMessage = new UserAvatarSetupChangedMessage(workingSetup, initialSetup, UserAvatarSetupChangedMessage.Status.Started);
            
            // The Started message goes out before the backend call so listeners can update at
            // once. Saved or Failed follows, carrying the same initialSetup for comparison.
            messenger.PublishOnUIThread(statusMessage);

            try
            {
                // The backend may return a setup that differs from the one sent, so the Done
                // message carries the returned setup.
                workingSetup = await avatarInfoManager.SetCurrentAvatarSetupAsync(workingSetup);
                
                // SetCurrentAvatarSetupAsync() can differentiate for gender avatar asset, if that's the case, we only need to send out updated setup
                statusMessage = new UserAvatarSetupChangedMessage(workingSetup, initialSetup, UserAvatarSetupChangedMessage.Status.Done);
                
                messenger.PublishOnUIThread(statusMessage);
            }
            catch
            {
                // On failure, workingSetup is still the unsaved local setup, and listeners can go
                // back to initialSetup.
                statusMessage = new UserAvatarSetupChangedMessage(workingSetup, initialSetup, UserAvatarSetupChangedMessage.Status.Failed);
                messenger.PublishOnUIThread(statusMessage);
            }
        }
        

        private void EditUserAvatarPreset(int index)
        {
            AvatarGaragePresetData selectedPreset = genderFilteredPresets[index];
            // Editing the default preset goes through the create-preset path, named with the
            // default title and built from the current setup's parts.
            if ("default_custom_preset".Equals(selectedPreset.Id))
            {
                // if someone chooses to edit the default one, it will pop-up the create new
                CreatePreset(I18n.Get("GarageDefaultPresetTitle"));
                return;
            }
            
            // make a deepcopy of the selected preset parts that may be different from the one in the acutalSetup
            UserAvatarSetup currentSetup = currentUserSetup.DeepCopy();
            AvatarGaragePresetData toEditPreset = selectedPreset.DeepCopy();
            // The copy gets any parts it lacks from the current setup, so the garage opens with a
            // complete avatar.
            toEditPreset.AddMissingParts(currentSetup.Parts);
            
            Close();
            
            // The second argument is true when the preset being edited is the active one.
            Screens.NavigateTo(new GarageScreenAddress(toEditPreset, currentSetup.PresetId == selectedPreset.Id));
        }
        
        /// <summary>
        /// Builds the current setup with this preset's equipment parts swapped in, then preloads
        /// its prefabs outside the semaphore, so several loads can run at once. Only the render on
        /// the shared rider is serialized. Throws if the preload fails, and returns null if the
        /// screen has closed.
        /// </summary>
        private async Task<Texture2D> LoadPresetData(int index)
        {
            var preset = genderFilteredPresets[index];
            
            var setupToBeLoaded = new UserAvatarSetupBuilder(
                    currentUserSetup.DeepCopy()) // load shared instance with present clothes
                .WithChangedEquipmentParts(preset.Parts)
                .Build();
            
            // preload ui assets
            var result = await assetInstanceManager.LoadPrefabsAsync(setupToBeLoaded);

            if (!result)
            {
                throw new Exception("Failed to load " + preset.Title);
            }

            await loadPresetSemaphore.WaitAsync();
            // Checked after the wait, because Close may have destroyed the shared rider while this
            // call was queued. The semaphore is released before returning.
            if (isScreenClosed)
            {
                loadPresetSemaphore.Release();
                return null;
            }

            try
            {
                await renderRider.Setup(setupToBeLoaded);
                
                renderRider.StopAtPose();

                // Each thumbnail snapshot is taken at 412 by 512.
                renderRider.Resize(412, 512);
            
                // wait for the avatar to be loaded before capture
                await UnityAwaiter.WaitForEndOfFrame();

                return renderRider.SaveRenderTextureSnapshot();
            }
            finally
            {
                // Releasing in finally keeps later thumbnail loads from hanging forever when Setup
                // or the capture throws.
                loadPresetSemaphore.Release();
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = backButton;

            // Every focusable element gets the same navigation in all four directions, scoped to
            // the screen root, and the back button is the default focus.
            foreach (var element in root.Query().Where(x => x.focusable).ToList())
            {
                element.Navigation(navigation)
                    .Left(root, default)
                    .Right(root, default)
                    .Up(root, default)
                    .Down(root, default);
            }
        }
    }
}
