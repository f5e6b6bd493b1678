using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Models;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Avatar
{
    public class AvatarView: UitkTemplateScript, IHandle<UserAvatarSetupChangedMessage>
    {
        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly RenderedRiderModelView renderedRiderModelView;
        private readonly PartDetails partDetails;
        private readonly VisualElement avatarContainer;
        private UserAvatarSetup avatarSetup;

        public Action LoadingAvatar;
        public Action AvatarLoaded;
        public Action IsFavouriteChanged;
        public Action<AvatarPartItem> EquipPart;
        
        public AvatarView(VisualElement root) : base(root)
        {
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            
            renderedRiderModelView = RenderedRiderModelView.SharedInstance;
            var partDetailsElement = root.Q<VisualElement>("PartDetails");
            if (partDetailsElement != null)
            {
                partDetails = new PartDetails(root.Q<VisualElement>("PartDetails"));
                partDetails.EquipPart = (p) => EquipPart(p);
                partDetails.IsFavouriteChanged = () =>
                {
                    IsFavouriteChanged?.Invoke();
                };
            }

            avatarContainer = root.Q<VisualElement>("Avatar");
        }

        private bool isLoadingAvatar = false;
        private bool isAvatarLoaded = false;

        public async void LoadAvatar(UserAvatarSetup setup)
        {
            // Only one load runs at a time; a call made while a load is in flight is dropped
            // rather than queued, so a second setup passed now is never applied.
            if (isLoadingAvatar) return;
            
            LoadingAvatar?.Invoke();
            try
            {
                isLoadingAvatar = true;
                
                // A null setup means "fetch the current user's saved setup"; save messages pass an
                // explicit setup instead.
                avatarSetup =  setup ?? await avatarInfoManager.GetCurrentUserAvatarSetupAsync();
                
                // The view can be detached while awaiting; stop before touching the shared render
                // view for a screen that is gone.
                if (IsDetached) return;
                
                isAvatarLoaded = await assetInstanceManager.LoadPrefabsAsync(avatarSetup);
                
                if (IsDetached) return;
                
                if (!isAvatarLoaded)
                {
                    // Thrown so the catch below logs it and leaves isAvatarLoaded false, which
                    // blocks SetColor, SetBodyColoredPartsColor and ChangePart.
                    throw new Exception("Unable to load avatar parts prefabs.");
                }
                renderedRiderModelView.AutoResize();
                renderedRiderModelView.SetRenderTargetToVisualElement(avatarContainer);
                await renderedRiderModelView.Setup(avatarSetup);
            }
            catch (Exception e)
            {
                Log.Error("Error loading avatar: " + e.Message);
                isAvatarLoaded = false;
            }
            finally
            {
                // Runs on every exit path, including the detached early returns, so AvatarLoaded
                // always follows LoadingAvatar once.
                isLoadingAvatar = false;
                AvatarLoaded?.Invoke();
            }
        }
        
        protected override void Update()
        {
            base.Update();
            
            if (renderedRiderModelView != null)
            {
                // Repeated every frame so the render target follows the container when its layout
                // size changes.
                renderedRiderModelView.AutoResize();
                renderedRiderModelView.SetRenderTargetToVisualElement(avatarContainer);
            }
        }

        public void SetColor(string partCategoryId, Color color)
        {
            // Colour changes are ignored until a load has fully succeeded, so clicks during
            // loading have no effect.
            if (isLoadingAvatar || !isAvatarLoaded)
            {
                Log.Debug("Skipping SetColor: avatar is loading or not loaded");
                return;
            }
            
            if (renderedRiderModelView != null && renderedRiderModelView.Initialized)
            {
                renderedRiderModelView.SetPartColor(partCategoryId, color);
            }
            else
            {
                Log.Warn("Cannot set color: avatar not initialized. Category: {category}", partCategoryId);
            }
            
            // The details panel is updated even when the model could not be recoloured.
            partDetails?.ColorChanged(color);
        }

        public void SetBodyColoredPartsColor(Color color)
        {
            if (!isAvatarLoaded) return;
            renderedRiderModelView.SetBodyColoredPartsColor(color);
        }
        
        public void FocusPart(AvatarPartItem part)
        {
            if (renderedRiderModelView != null)
            {
                renderedRiderModelView.StopAtPoseAndZoom(part.Category);
            }

            if (partDetails != null)
            {
                // Fire-and-forget: the panel fills in asynchronously while it is already shown.
                partDetails.Set(part, avatarSetup).AsyncCall();
                ShowPartDetails(true);
            }
        }

        public async Task ChangePart(AvatarPartItem part)
        {
            if (!isAvatarLoaded) return;
            
            LoadingAvatar?.Invoke();

            // Matches on both category and id, so only re-selecting the part already worn keeps
            // its saved colour; a new part starts with its first available colour.
            var currentPart = avatarSetup.Parts.FirstOrDefault(p =>p.Category == part.Category && p.Id == part.Id);
            // Magenta is used when neither a saved colour nor any available colour exists.
            var startColor = currentPart != null
                ? currentPart.Color?.ToUnityColor() ?? Color.magenta
                : part.AvailableColors.Colors.FirstOrDefault()?.ToUnityColor() ?? Color.magenta;
            await renderedRiderModelView.SetupPart(part.Category, string.Empty, part.Id, startColor);
            
            if (IsDetached) return;

            if (partDetails != null)
            {
                partDetails.Set(part, avatarSetup).AsyncCall();
                ShowPartDetails(true);
            }
            
            // No try/finally here, so if SetupPart throws or the view detaches, LoadingAvatar has
            // no matching AvatarLoaded.
            AvatarLoaded?.Invoke();
        }
        
        public void ShowPartDetails(bool show)
        {
            partDetails?.SetDisplay(show);
        }

        public void ResetAvatarCamera()
        {
            renderedRiderModelView.ResetCamera();
        }

        public void CloseAvatarCamera()
        {
            // Destroys the shared render view used by every AvatarView, not just this one's.
            RenderedRiderModelView.DestroySharedInstanceImmediate();
        }

        void IHandle<UserAvatarSetupChangedMessage>.Handle(UserAvatarSetupChangedMessage message)
        {
            // After a successful save the avatar reloads with the new setup; after a failed save
            // it reverts to the initial one. Either reload is skipped if a load is already
            // running.
            if (message.SavingStatus == UserAvatarSetupChangedMessage.Status.Done
                && message.NewAvatarSetup != null)
            {
                LoadAvatar(message.NewAvatarSetup);
            }
            
            if (message.SavingStatus == UserAvatarSetupChangedMessage.Status.Failed
                && message.InitialAvatarSetup != null)
            {
                LoadAvatar(message.InitialAvatarSetup);
            }
        }
    }
}
