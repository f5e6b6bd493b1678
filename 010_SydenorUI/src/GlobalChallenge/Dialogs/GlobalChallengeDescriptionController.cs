/*
 * Shows a challenge's description, logo and a fixed three-step explanation in an overlay. Awake
 * builds the step list once from translated strings and bundled image paths. LoadData then fetches
 * the challenge data through the manager and passes the description, logo URL and steps to the
 * screen component on the same object. The controller also handles container-updated messages, and
 * asks the screen to refresh when a message's address matches the screen's own.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.GlobalChallenge.Tiles;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.UI.GlobalChallenge.Dialogs
{
    /// <summary>
    /// Holds one explanation step: its translated title and description, and the resource path of
    /// its picture.
    /// </summary>
    public struct StepEntry
    {
        public string Title { get; }
        public string Description { get; }
        public string ImagePath { get; }

        public StepEntry(string title, string description, string imagePath)
        {
            Title = title;
            Description = description;
            ImagePath = imagePath;
        }
    }
    
    public class GlobalChallengeDescriptionController : OverlayScreenController, IHandle<ContainerUpdatedMessage>
    {
        private const string Step1 = "Images/Design3/GlobalChallenge/Steps/step1";
        private const string Step2 = "Images/Design3/GlobalChallenge/Steps/step2";
        private const string Step3 = "Images/Design3/GlobalChallenge/Steps/step3";
        
        private GlobalChallengeManager globalChallengeManager;
        private GlobalChallengeDescriptionScreen screen;
        
        /// <summary>
        /// Filled only in Awake, so if LoadData ran before Awake the screen would get an empty
        /// list.
        /// </summary>
        private List<StepEntry> steps = new List<StepEntry>();

        protected override void Awake()
        {
            base.Awake();

            globalChallengeManager = IoC.Get<GlobalChallengeManager>();
            screen = GetComponent<GlobalChallengeDescriptionScreen>();

            steps.Add(new StepEntry(I18n.Get("GlobalChallengeHowItWorksStep1Title"), I18n.Get("GlobalChallengeHowItWorksStep1Description"), Step1));
            steps.Add(new StepEntry(I18n.Get("GlobalChallengeHowItWorksStep2Title"), I18n.Get("GlobalChallengeHowItWorksStep2Description"), Step2));
            steps.Add(new StepEntry(I18n.Get("GlobalChallengeHowItWorksStep3Title"), I18n.Get("GlobalChallengeHowItWorksStep3Description"), Step3));
        }

        /// <summary>
        /// Callers cannot await this method; the screen is filled only after the fetch completes,
        /// and nothing is set if the screen component was not found.
        /// </summary>
        public async void LoadData()
        {
            var model = await globalChallengeManager.GetChallengeDataAsync();

            if (screen != null)
                screen.Set(model.Description, model.LogoUrl, steps);
        }

        void IHandle<ContainerUpdatedMessage>.Handle(ContainerUpdatedMessage message)
        {
            // The addresses are compared while ignoring the comparer's common excluded parameters;
            // any message for another address is dropped without refreshing.
            if (!ContentContainerAddress.CommonExcludedParametersComparer.Equals(message.Address, screen.Address))
                return;

            if (log.IsDebugEnabled && AppConfig.DebugLog.DebugContentProviders)
                log.Debug("Updating {What} of address {Addr}", GetType().Name, screen.Address);

            ((IAddressableScreen)screen).RequestContainerUpdate();
        }
    }
}
