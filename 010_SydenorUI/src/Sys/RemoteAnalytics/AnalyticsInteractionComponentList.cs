/*
 * List analytics component. In Awake it attaches to a UIListView and listens for item selection,
 * and it sends one interaction event per selection. Callers must first use an Init overload that
 * supplies the content-id function, because the two-argument override refuses to run without it.
 * Each selection rewrites the interaction id with the section and row before sending, and
 * OnDestroy detaches the listener.
 */
using System;
using Sydenor.UI.Sys.RemoteAnalytics.Model;
using PeldaRia.Logging;
using PeldaRia.UI.Analytics.Basic;
using PeldaRia.UI.ListView;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public class AnalyticsInteractionComponentList : AnalyticsInteractionComponentBase
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private UIListView listView;
        private Func<int, int, string> getSelectedItemContentIdFnc;
        /// <summary>
        /// Interaction id passed to Init; ItemSelected appends the selected position to it.
        /// </summary>
        private string commonInteractionId;

        public InteractionAnalyticsEventDataCollector Init(string interactionId, string uiId, Func<int, int, string> getSelectedContentIdFnc)
        {
            // Stored first, so later calls through the two-argument override pass its check,
            // including calls from the base's AnalyticsComponentButtonId overload.
            getSelectedItemContentIdFnc = getSelectedContentIdFnc
                                          ?? throw new ArgumentNullException(nameof(getSelectedContentIdFnc));
            commonInteractionId = interactionId;
            return base.Init(interactionId, uiId);
        }

        public override InteractionAnalyticsEventDataCollector Init(string interactionId, string uiId)
        {
            if (getSelectedItemContentIdFnc == null)
            {
                throw new ArgumentException("Fnc: getSelectedItemContentIdFnc is null. Please use: AnalyticsInteractionComponentList.Init(interactionId, uiId, getSelectedContentIdFnc) method");
            }
            return base.Init(interactionId, uiId);
        }

        public InteractionAnalyticsEventDataCollector Init(AnalyticsComponentButtonId analyticsId,
            Func<int, int, string> getSelectedContentIdFnc)
        {
            if (analyticsId == null)
            {
                throw new ArgumentNullException(nameof(analyticsId));
            }

            return Init(analyticsId.InteractionId, analyticsId.UiId, getSelectedContentIdFnc);
        }

        protected override void Awake()
        {
            base.Awake();

            this.listView = GetComponent<UIListView>();
            if (listView == null)
            {
                throw new NullReferenceException($"ListView not found {gameObject.name} {typeof(AnalyticsInteractionComponentList)}");
            }

            listView.OnItemSelected.AddListener(ItemSelected);
        }

        private void ItemSelected(int section, int row)
        {
            try
            {
                // Example: commonInteractionId "list" with section 1 and row 4 gives "list[1,4]".
                // The collector is shared, so this id is overwritten on every selection.
                InteractionEventDataCollector.WithInteractionId($"{commonInteractionId}[{section},{row}]");

                InteractionEventDataCollector.SendAsync().AsyncCall();
            }
            catch (Exception e)
            {
                // Exceptions thrown while setting the id or starting the send are logged as a
                // warning instead of escaping into the list's selection event. One case is a
                // selection before Init, when the collector is still null.
                Log.Warn(e, "Cannot creates and sends interaction analytics event, cause: {Message}", e.Message);
            }

        }
        private void OnDestroy()
        {
            if (listView == null)
            {
                return;
            }

            listView.OnItemSelected.RemoveListener(ItemSelected);

        }
    }
}
