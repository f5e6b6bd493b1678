/*
 * Fills a UI Toolkit panel with one "danger"-styled button for each DebugBarCacheType value that
 * has a clearing action, labelled with the enum name. It also wires a close button that detaches
 * the panel from its parent. Each action looks up a manager through IoC and clears its cached
 * data. Asynchronous clears are started from the click handler through AsyncCall. Both
 * ResourceClear overloads log a warning and skip a missing manager, and log when they finish. Only
 * the async overload catches exceptions from the clear.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Activity;
using Sydenor.Backend.AR;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Challenge;
using Sydenor.Backend.Career;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.Debug.DebugBar.Cache
{
    public class DebugBarCache : UitkTemplateScript
    {
        /// <summary>
        /// Computed once and shared by all instances; buttons follow the order Enum.GetValues
        /// returns, which is by underlying value.
        /// </summary>
        private static DebugBarCacheType[] cacheTypes = (DebugBarCacheType[])Enum.GetValues(typeof(DebugBarCacheType));
        
        public DebugBarCache(VisualElement root) : base(root)
        {
            // Closing detaches the root from its parent instead of hiding it.
            root.AssertQ<Button>("CloseButton").clicked += root.RemoveFromHierarchy;

            var list = root.AssertQ<VisualElement>("List");
            // Empties the list first so only the generated buttons remain.
            list.Clear();
            foreach (var type in cacheTypes)
            {
                var clearAction = ClearCacheAction(type);
                // Enum values with no case in ClearCacheAction get no button.
                if (clearAction == null) continue;
                var button = new Button(clearAction);
                button.AddToClassList("danger");
                // The "G" format gives the enum member name, so Activities is labelled
                // "Activities".
                button.text = $"{type:G}";
                list.Add(button);
            }
        }

        private Action ClearCacheAction(DebugBarCacheType type)
        {
            switch (type)
            {
                case DebugBarCacheType.Activities:
                    return ClearActivities;
                case DebugBarCacheType.Challenges:
                    return ClearChallenges;
                case DebugBarCacheType.AR:
                    return ClearAR;
                case DebugBarCacheType.User:
                    // Button takes a plain Action, so the async clear is wrapped in a lambda and
                    // AsyncCall is applied to the returned task instead of awaiting it in the
                    // click handler.
                    return ()=> ClearUser().AsyncCall();
                case DebugBarCacheType.Career:
                    return ClearCareer;
                case DebugBarCacheType.AvatarPartsMetadata:
                    return () => ClearAvatarPartsMetadata().AsyncCall();
                case DebugBarCacheType.AvatarUserData:
                    return () => ClearAvatarUserData().AsyncCall();
                case DebugBarCacheType.AvatarAssets:
                    return () => ClearAvatarAssets().AsyncCall();
            }

            return null;
        }

        private async Task ClearAvatarAssets()
        {
            await ResourceClear(IoC.Get<IAvatarAssetManager>(), "avatar asset manager", m => m.ClearAsync());
        }
        
        private async Task ClearAvatarUserData()
        {
            await ResourceClear(IoC.Get<IAvatarInfoManager>(), "avatar info manager", m => m.ClearAsync());
        }
        
        private async Task ClearAvatarPartsMetadata()
        {
            await ResourceClear(IoC.Get<IAvatarPartsManager>(), "avatar parts manager", m => m.ClearAsync());
        }
        private async Task ClearUser()
        {
            // The subscription manager is cleared only if it implements ICachedData, and the
            // settings manager only if it is the concrete UserSettingsManager; any other
            // implementation just logs a warning.
            if (IoC.Get<IUserSubscriptionManager>() is ICachedData subscriptionManager) subscriptionManager.ClearCachedData();
            else Log.Warn("Can't clear the subscription manager");
            
            if (IoC.Get<IUserSettingsManager>() is UserSettingsManager userSettingsManager) userSettingsManager.ClearCachedData();
            else Log.Warn("Can't clear the user settings manager");

            var userProfileManager = IoC.Get<IUserProfileManager>();
            // The profile clear is awaited, so the closing info log comes after it finishes.
            if (userProfileManager != null) await userProfileManager.ClearCachedDataAsync();
            else Log.Warn("Can't clear the user profile manager");
            
            Log.Info("Done clearing the cache for the user");
        }

        private void ClearActivities()
        {
            ResourceClear(IoC.Get<IActivityManager>(), "activity manager", m => m.ClearCachedData());
        }

        private void ClearChallenges()
        {
            // The "as" cast yields null for any other implementation, which ResourceClear turns
            // into a warning.
            ResourceClear(IoC.Get<IChallengeManager>() as ChallengeManager, "challenge manager", m => m.ClearCachedData());
        }

        private void ClearAR()
        {
            ResourceClear(IoC.Get<ARManager>(), "AR manager", m => m.ClearCachedData());
        }

        private void ClearCareer()
        {
            ResourceClear(IoC.Get<CareerManager>(), "career manager", m => m.ClearCachedData());
        }
        
        /// <summary>
        /// Synchronous overload: exceptions thrown by the action reach the caller, and the success
        /// log is skipped.
        /// </summary>
        private void ResourceClear<T>(T resource, string name, Action<T> action)
        {
            if (resource == null)
            {
                Log.Warn($"Can't clear the {name}");
                return;
            }
            
            action(resource);
            
            Log.Info($"Done clearing the cache for {name}");
        }
        
        /// <summary>
        /// Callers that pass a Task-returning lambda and await the result use this overload.
        /// </summary>
        private async Task ResourceClear<T>(T resource, string name, Func<T, Task> action)
        {
            if (resource == null)
            {
                Log.Warn($"Can't clear the cache for {name}");
                return;
            }
            
            try
            {
                await action(resource);
            }
            catch (Exception e)
            {
                Log.Warn($"Exception while clearing the cache for {name}: {e.Message}");
                // A failure is logged with the exception message and returns without the success
                // log.
                return;
            }
            
            Log.Info($"Done clearing the cache for {name}");
        }
    }

}
