/*
 * Supplies the data for the avatar preview screen. It turns part ids into part items, fetches the
 * current user's avatar setup, loads its prefabs, and then passes the setup and the parts to the
 * screen's SetupModel. Its managers come from the IoC container in Awake. The loadingAvatar flag
 * drops calls that overlap a load already in progress.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.AR.Avatar;
using Sydenor.UI.Common.Screens;

namespace Sydenor.UI.UserProfile.AvatarSetup
{
    public class AvatarPreviewScreenController : AppScreenController
    {
        private AvatarPreviewScreen screen;
        private IAvatarInfoManager avatarInfoManager;
        private IAssetInstanceManager assetInstanceManager;
        private IUserAvatarManager userAvatarManager;

        private bool loadingAvatar;
        private bool avatarLoaded;
        
        protected override void Awake()
        {
            base.Awake();

            screen = GetComponent<AvatarPreviewScreen>();
            avatarInfoManager = Caliburn.Micro.IoC.Get<IAvatarInfoManager>();
            assetInstanceManager = Caliburn.Micro.IoC.Get<IAssetInstanceManager>();
            userAvatarManager = Caliburn.Micro.IoC.Get<IUserAvatarManager>();
        }
        
        /// <summary>
        /// Ids are resolved one at a time, and each result is added as returned, so the list order
        /// matches partIds.
        /// </summary>
        public async void LoadWithPreviewPartIds(List<string> partIds)
        {
            var parts = new List<AvatarPartItem>();
            foreach (var partId in partIds)
            {
                var part = await GetPartById(partId);
                if (IsDestroyed) return;
                
                parts.Add(part);
            }
            
            LoadWithPreviewParts(parts);
        }

        public async Task<AvatarPartItem> GetPartById(string partId)
        {
            return await userAvatarManager.GetAvatarPartItemById(partId);
        }
        
        public async void LoadWithPreviewParts(List<AvatarPartItem> previewParts)
        {
            // A call made while another load is running returns at once, and its parts are
            // dropped.
            if (loadingAvatar) {
                return;
            }

            try {
                loadingAvatar = true;

                var avatarSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync();

                avatarLoaded = await assetInstanceManager.LoadPrefabsAsync(avatarSetup);

                // A failed prefab load becomes an exception, so the catch block logs it and clears
                // avatarLoaded.
                if (!avatarLoaded) {
                    throw new Exception("Unable to load all parts");
                }
                
                if (IsDestroyed) return;
                
                // SetupModel is async void and is not awaited, so loadingAvatar is cleared as soon
                // as model setup has started.
                screen.SetupModel(avatarSetup, previewParts);
            } catch (Exception e){
                log.Error(e, "Avatar loading failed: {Message}", e.Message);
                avatarLoaded = false;
            }

            // When the component is destroyed, loadingAvatar is left true.
            if (IsDestroyed) return;
            
            loadingAvatar = false;
        }
    }
}
