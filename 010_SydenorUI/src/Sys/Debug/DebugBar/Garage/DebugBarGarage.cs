/*
 * Shows live asset-cache statistics from the asset instance manager and lets the user change how
 * it unloads assets. The constructor binds the labels and controls from the template and hooks up
 * their events. SparseUpdate then runs on a 500 ms timer and after each control action. Each call
 * fetches both services from the IoC container again, and it hides the data section behind the
 * init label while either service is missing. The button handlers write directly to the manager
 * and then refresh the panel.
 */
using System;
using System.Linq;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.Debug.DebugBar.Garage
{
    public class DebugBarGarage : UitkTemplateScript
    {
        const int UpdateIntervalMs = 500;
        
        /// <summary>
        /// These are the display names for the strategy button. SparseUpdate looks up the manager's
        /// current strategy in this table, so the strategy must be one of these three values or
        /// First throws.
        /// </summary>
        private static readonly (string name, AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType value) [] Strategies = {
            ("No unloading", AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType.Manual),
            ("Unload Immediatelly", AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType.LinearTime),
            ("Unload Old", AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType.UsageCount),
        };

        readonly Label initLabel;
        readonly VisualElement dataContent;
        
        readonly Label partDataCount;
        readonly Label partDataCategories;
        
        readonly Label prefabCount;
        readonly Label prefabInstances;
        
        readonly Label dependencies;
        readonly Label url;

        readonly Button unloadStrategy;
        readonly Toggle protectDefaults;
        readonly Button forceUnload;

        readonly VisualElement list;

        public DebugBarGarage(VisualElement root) : base(root)
        {
            root.AssertQ<Button>("CloseButton").clicked += root.RemoveFromHierarchy;
            initLabel = root.AssertQ<Label>("InitLabel");
            dataContent = root.AssertQ("DataContent");
            
            partDataCount = dataContent.AssertQ("Parts").AssertQ<Label>("Value1");
            partDataCategories = dataContent.AssertQ("Parts").AssertQ<Label>("Value2");

            prefabCount = dataContent.AssertQ("Prefabs").AssertQ<Label>("Value1");
            prefabInstances = dataContent.AssertQ("Prefabs").AssertQ<Label>("Value2");

            dependencies = dataContent.AssertQ("Dependencies").AssertQ<Label>("Value");
            url = dataContent.AssertQ("Url").AssertQ<Label>("Value");
            
            unloadStrategy = dataContent.AssertQ<Button>("StrategyButton");
            protectDefaults = dataContent.AssertQ<Toggle>("ProtectDefaults");
            forceUnload = dataContent.AssertQ<Button>("UnloadButton");

            unloadStrategy.clicked += StrategySwitched;
            protectDefaults.RegisterValueChangedCallback(e => ProtectDefaultsChanged(e.newValue));
            forceUnload.clicked += ForceClear;
            
            RegisterUpdateFunc(() => SparseUpdate(), TimeSpan.FromMilliseconds(UpdateIntervalMs));
            // Fills the labels straight away, not only on timer ticks.
            SparseUpdate();
        }

        private void SparseUpdate()
        {
            // The services are resolved on every call and not cached, so the panel picks them up
            // once they exist. A null result passes through the direct cast and is handled below,
            // but a manager of another concrete type would make the cast throw.
            var instanceManager = (AssetInstanceManager)Caliburn.Micro.IoC.Get<IAssetInstanceManager>();
            var avatarInitializer = Caliburn.Micro.IoC.Get<IUserAvatarInitializer>();

            if (instanceManager == null || avatarInitializer == null)
            {
                initLabel.SetDisplay(true);
                dataContent.SetDisplay(false);
                return;
            }
            else
            {
                initLabel.SetDisplay(false);
                dataContent.SetDisplay(true);
            }
            
            var partDataDict = instanceManager.GetPartDataCountByCategoryDebug();
            var prefabCountPrior = instanceManager.GetPrefabCountDebug();
            var prefabCountRuntime = instanceManager.GetUsedPrefabCountDebug();
            var instCount = instanceManager.GetActiveInstancesCountDebug();
            var depData = instanceManager.GetDependencyCountByTypeDebug();

            // Sums the per-category part counts. For example, two categories holding 3 and 5 parts
            // show "8 parts" and "2 categories".
            partDataCount.text = $"{partDataDict.Sum(x => x.Value)} parts";
            partDataCategories.text = $"{partDataDict.Count} categories";
            prefabCount.text = $"{prefabCountPrior} prefabs";
            prefabInstances.text = $"{instCount} instances";
            dependencies.text = $"{depData.Sum(x => x.Value)}";
            url.text = avatarInitializer.AssetBundleUrl;
            unloadStrategy.Q<Label>().text = Strategies.First(x => x.value == instanceManager.Heuristics.UnloadingStrategy).name;
            // Sets the toggle without raising its change event, so the refresh does not call
            // ProtectDefaultsChanged and write the value back to the manager.
            protectDefaults.SetValueWithoutNotify(instanceManager.DontUnloadDefaults);
        }

        /// <summary>
        /// The `as` cast means the unload is skipped when no manager of this type is available, and
        /// the panel is refreshed either way.
        /// </summary>
        protected void ForceClear()
        {
            ((Caliburn.Micro.IoC.Get<IAssetInstanceManager>() as AssetInstanceManager))?.UnloadUnusedResourcesDebug();
            SparseUpdate();
        }
        
        protected void StrategySwitched()
        {
            var instanceManager = (AssetInstanceManager)Caliburn.Micro.IoC.Get<IAssetInstanceManager>();
            if (instanceManager == null) return;
            
            // Steps to the next strategy by its integer value modulo 3, so a value of 2 wraps back
            // to 0. The button caption then follows from the Strategies table during SparseUpdate.
            instanceManager.Heuristics.UnloadingStrategy = (AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType)(((int)instanceManager.Heuristics.UnloadingStrategy + 1) % 3);
            SparseUpdate();
        }

        protected void ProtectDefaultsChanged(bool protect)
        {
            var instanceManager = (AssetInstanceManager)Caliburn.Micro.IoC.Get<IAssetInstanceManager>();
            if (instanceManager == null) return;

            // Writes the toggle's value directly without refreshing. The next timer tick reads the
            // same value back into the toggle.
            instanceManager.DontUnloadDefaults = protect;
        }
    }
}
