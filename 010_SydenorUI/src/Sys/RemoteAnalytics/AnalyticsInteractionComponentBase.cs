/*
 * Base for interaction analytics components. It creates one interaction collector per component on
 * first use, sets it to always include the button name, and stamps it with a UI id and an
 * interaction id. The string overload and the AnalyticsComponentButtonId overload both validate
 * their input and then go through the parameterless Init, so repeated calls reuse and overwrite
 * the same collector.
 */
using System;
using Sydenor.UI.Sys.RemoteAnalytics.Model;
using PeldaRia.UI.Analytics.Basic;
using UnityEngine;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public abstract class AnalyticsInteractionComponentBase : AnalyticsComponentBase
    {
        protected InteractionAnalyticsEventDataCollector InteractionEventDataCollector { get; private set; }

        public void Init()
        {
            // The collector is created only on the first call; later Init calls keep it and only
            // reapply the settings.
            if (InteractionEventDataCollector == null)
            {
                InteractionEventDataCollector = GetInteractionAnalyticCollector();
            }

            InteractionEventDataCollector.WithAlwaysIncludeButtonName(true);
        }

        public virtual InteractionAnalyticsEventDataCollector Init(string interactionId, string uiId)
        {
            if (string.IsNullOrEmpty(interactionId))
            {
                throw new ArgumentNullException(nameof(interactionId));
            }
            if (string.IsNullOrEmpty(uiId))
            {
                throw new ArgumentNullException(nameof(uiId));
            }

            Init();
            InteractionEventDataCollector
                .WithUid(uiId)
                .WithInteractionId(interactionId);
            return InteractionEventDataCollector;
        }

        public InteractionAnalyticsEventDataCollector Init(AnalyticsComponentButtonId analyticsId)
        {
            if (analyticsId == null)
            {
                throw new ArgumentNullException(nameof(analyticsId));
            }

            return Init(analyticsId.InteractionId, analyticsId.UiId);
        }

    }
}
