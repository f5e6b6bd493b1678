/*
 * Gives analytics components their collectors from an IUiAnalyticsManager resolved through the
 * Caliburn.Micro IoC container. The manager is resolved once, either in Awake or in an earlier
 * explicit Initialize call. Each getter asks the manager for a new view or interaction collector.
 */
using Sydenor.UI.Sys.RemoteAnalytics;
using Caliburn.Micro;
using PeldaRia.UI.Analytics.Basic;

using System;
using UnityEngine;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public abstract class AnalyticsComponentBase : MonoBehaviour
    {
        private bool initialized;
        private IUiAnalyticsManager uiAnalyticsManager;

        protected virtual void Awake()
        {
            if (initialized == false)
            {
                Initialize();
            }
        }
        
        /// <summary>
        /// Idempotent and public so a component can be initialized before its Awake runs. Throws
        /// when the container returns no manager, which leaves initialized false so a later call
        /// tries again.
        /// </summary>
        public void Initialize()
        {
            if (initialized) return;

            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
            if (uiAnalyticsManager == null)
            {
                throw new NullReferenceException($"Init param: {nameof(uiAnalyticsManager)} is null");
            }

            initialized = true;
        }

        protected ScreenViewAnalyticsEventDataCollector GetElementDisplayAnalyticCollector()
        {
            return uiAnalyticsManager.CreateViewDataCollector();
        }
        
        protected InteractionAnalyticsEventDataCollector GetInteractionAnalyticCollector()
        {
            return uiAnalyticsManager.CreateInteractionDataCollector();
        }
    }
}
