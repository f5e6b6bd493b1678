using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using PeldaRia.AR;
using PeldaRia.Logging;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Models
{
    public abstract class BaseModelView : UIView
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        protected IAssetInstanceManager assetInstanceManager;

        protected ARAvatarSetup avatarSetup;

        protected GameObject model;

        protected UserAvatarSetup setup;

        protected string gender;

        protected abstract GameObject GetModelSkeleton(string gender);

        protected abstract Quaternion GetModelRotation();

        /// <summary>
        /// Becomes true as soon as the skeleton exists, before the parts have finished loading.
        /// </summary>
        public bool Initialized => model != null;

        /// <summary>
        /// Layer 5 is Unity's built-in UI layer.
        /// </summary>
        protected virtual int Layer => 5;

        protected override void Awake()
        {
            base.Awake();
            assetInstanceManager = IoC.Get<IAssetInstanceManager>();
        }

        /// <summary>
        /// Gets the parameters of the current avatar from the AssetInstanceManager and
        /// starts the setup of the skeleton (model) that serves as the basis for the different
        /// body parts on the screen.
        /// </summary>
        /// <param name="setup"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public virtual async Task Setup(UserAvatarSetup setup, CancellationToken ct = default)
        {
            this.setup = setup;
        
            // The gender is needed to choose the skeleton and to setup the parts of the body.
            // If, for any reason, it is not possible to get it from the setup, the avatar is not set up.
            string gender;
            try
            {
                gender = assetInstanceManager.GetSetupGender(setup).ConvertGender();
            }
            catch
            {
                return;
            }
            // If the avatar preview has already been loaded, destroy it if it's different,
            // in order to prepare the new one
            if (model != null && this.gender != gender)
            {
                // The skeleton depends on gender, so a different gender forces a rebuild while the
                // same gender reuses the model.
                Destroy(model);
                model = null;
            }

            this.gender = gender;

            // Instantiate avatar skeleton if not available
            if (model == null)
            {
                model = Instantiate(GetModelSkeleton(gender), transform);
                avatarSetup = model.AddComponent<ARAvatarSetup>();
                model.layer = Layer;
                avatarSetup.Init(false);
            }

            // The transform is reset on every call, including when the model is reused.
            model.transform.localRotation = GetModelRotation();
            model.transform.localScale = Vector3.one;
            model.transform.localPosition = Vector3.zero;
        
            if (ct.IsCancellationRequested) return;

            await SetupModelAsync(setup, ct);
        }
    
        /// <summary>
        /// Assigns a body part (clothing or accessory) to the skeleton
        /// </summary>
        /// <param name="category">avatar body part category, eg: "top", "bottoms", etc.</param>
        /// <param name="gender">man or woman</param>
        /// <param name="partId">ID of the part model</param>
        /// <param name="color">Color applied to the part</param>
        /// <param name="ct"></param>
        public async Task SetupPart(string category, string gender, string partId, Color color, CancellationToken ct = default)
        {
            // The load task is handed to the setup before it is awaited, so the part can be
            // applied when it finishes; a failed or cancelled load makes this await throw.
            var loadPartTask = assetInstanceManager.LoadPartAsync(category, partId, ct);
            avatarSetup.ScheduleSetupPart(loadPartTask, category, color);
            await loadPartTask;
        }

        public void SetPartColor(string category, Color color)
        {
            // A null avatarSetup here means Setup has not yet built a skeleton;
            // SetBodyColoredPartsColor has no such check.
            if (avatarSetup == null)
            {
                Log.Warn("Cannot set part color: avatarSetup is null. Category: {category}", category);
                return;
            }
            avatarSetup.SetupPartModelColor(category, color);
        }

        public void SetBodyColoredPartsColor(Color color)
        {
            avatarSetup.SetBodyColoredPartsColor(color);
        }

        protected override void OnDestroy()
        {
            if (model != null) Destroy(model);
            base.OnDestroy();
        }

        protected virtual async Task SetupModelAsync(UserAvatarSetup setup, CancellationToken ct = default)
        {
            await assetInstanceManager.SetupAvatarAsync(avatarSetup, setup, ct);
        }
    }
}
