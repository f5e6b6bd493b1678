/*
 * Builds the "interaction_event" analytics payload for a UI interaction. Init sets the event
 * version and a default element type of "button". It also registers two functions, "ui_id" and
 * "interaction_id", rather than fixed values. Both functions read this object's fields when they
 * are called, so With calls made after Init still shape the result. An explicit id set through
 * WithUid or WithInteractionId takes precedence over any composed path. Otherwise each id is
 * composed from the base view data, its parent, the button name and the button status.
 */
using JetBrains.Annotations;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;

namespace PeldaRia.UI.Analytics.Basic
{
    [UsedImplicitly]
    public class InteractionAnalyticsEventDataCollector : BaseGenericAnalyticsEventDataCollector
    {
        private const string InteractionEventVersion = "1-0-2";
        private const string DefaultButtonType = "button";
        private const string TileType = "tile";

        /// <summary>
        /// View data set by WithAddressable; its AnalyticViewType decides how interaction_id joins
        /// the path segments.
        /// </summary>
        private IAddressableViewAnalyticsData baseAnalyticsData;
        /// <summary>
        /// Optional outer view; its path is prefixed in the Element case and in the default case.
        /// </summary>
        private IAddressableViewAnalyticsData parentAnalyticsData;

        /// <summary>
        /// Appended to interaction_id after an underscore when non-empty, e.g. "menu/ok" with
        /// status "on" becomes "menu/ok_on".
        /// </summary>
        private string buttonStatus;
        /// <summary>
        /// Read only in the Element case, where the button name is otherwise left out of the path.
        /// </summary>
        private bool includeButtonName;

        public override string EventName => "interaction_event"; 

        private string Uid { get; set; }
        private string BaseUid { get; set; }
        private string InteractionId { get; set; }
        private string ButtonName { get; set; }

        public override void Init(IAnalyticEventDataCollector eventDataCollector)
        {
            base.Init(eventDataCollector);

            DataCollector.WithVersion(InteractionEventVersion);
            DataCollector.WithFuncParameter("ui_id", () =>
            {
                // An explicit Uid wins over the composed form.
                if (!string.IsNullOrEmpty(Uid))
                {
                    return Uid;
                }
                // With neither part set there is nothing to report, so the parameter is null.
                if (string.IsNullOrEmpty(BaseUid) && string.IsNullOrEmpty(ButtonName))
                {
                    return null;
                }
                // A null part concatenates as empty, so BaseUid null and ButtonName "play" gives
                // "/play". Trim removes only whitespace, so that leading slash stays.
                return (BaseUid + "/" + ButtonName).Trim();
            });
            DataCollector.WithFuncParameter("interaction_id", () =>
            {
                if (!string.IsNullOrEmpty(InteractionId))
                {
                    return InteractionId;
                }
                // Returns null only when there is neither a base path nor a button name.
                if (string.IsNullOrEmpty(baseAnalyticsData?.AnalyticPath) && string.IsNullOrEmpty(ButtonName))
                {
                    return null;
                }

                // Without view data, the lower-cased button name alone is the id.
                if (baseAnalyticsData == null)
                {
                    return ButtonName;
                }

                string path;
                switch (baseAnalyticsData.AnalyticViewType)
                {
                    case AnalyticsComponentType.Screen:
                        path = baseAnalyticsData.AnalyticPath + "/" + ButtonName;
                        break;
                    case AnalyticsComponentType.Element:
                        // For an element the button name is skipped unless
                        // WithAlwaysIncludeButtonName(true) was called. Parent "menu", element
                        // "card" and button "buy" give "menu/card/buy". A missing parent gives
                        // "/card".
                        path = parentAnalyticsData?.AnalyticPath + "/" + baseAnalyticsData.AnalyticPath;
                        if (includeButtonName && !string.IsNullOrEmpty(ButtonName))
                        {
                            path += "/" + ButtonName;
                        }
                        break;
                    default:
                        // Any other view type joins all three segments, or only base and button
                        // when there is no parent.
                        if (parentAnalyticsData == null)
                        {
                            path = baseAnalyticsData.AnalyticPath + "/" + ButtonName;
                        }
                        else
                        {
                            path = parentAnalyticsData.AnalyticPath + "/" + baseAnalyticsData.AnalyticPath + "/" + ButtonName;
                        }
                        break;
                }

                if (!string.IsNullOrEmpty(buttonStatus))
                {
                    path += "_" + buttonStatus;
                }

                // Collapses a doubled slash left by an empty middle segment, e.g. "menu//ok"
                // becomes "menu/ok". Replace works on non-overlapping pairs, so "///" becomes
                // "//".
                return path.Replace("//", "/").Trim();
            });

            // Init gives every event the button element type. WithTileElementType or
            // WithElementType set the same key again afterwards.
            WithElementType(DefaultButtonType);
        }

        public InteractionAnalyticsEventDataCollector WithUid(string uid)
        {
            Uid = uid;
            return this;
        }

        public InteractionAnalyticsEventDataCollector WithInteractionId(string id)
        {
            InteractionId = id;
            return this;
        }

        public InteractionAnalyticsEventDataCollector WithBaseUid(string uid)
        {
            BaseUid = uid;
            return this;
        }

        /// <summary>
        /// Only affects interaction_id when the base view is an Element.
        /// </summary>
        public InteractionAnalyticsEventDataCollector WithAlwaysIncludeButtonName(bool include)
        {
            includeButtonName = include;
            return this;
        }

        public InteractionAnalyticsEventDataCollector WithButtonName(string buttonName)
        {
            // Lower-cased so both ids use one casing; a null name stays null.
            ButtonName = buttonName?.ToLower();
            return this;
        }

        public InteractionAnalyticsEventDataCollector WithButtonElementType()
        {
            return WithElementType(DefaultButtonType);
        } 

        public InteractionAnalyticsEventDataCollector WithTileElementType()
        {
            return WithElementType(TileType);
        }

        public InteractionAnalyticsEventDataCollector WithElementType(string elementType)
        {
            DataCollector.WithParameterValue("interaction_element_type", elementType);
            return this;
        }

        public InteractionAnalyticsEventDataCollector WithButtonStatus(string buttonStatusValue)
        {
            buttonStatus = buttonStatusValue;
            return this;
        }

        /// <summary>
        /// Unwraps the view's AnalyticPath data and delegates to the overload below; a null view
        /// stores null data.
        /// </summary>
        public InteractionAnalyticsEventDataCollector WithAddressable(IAddressableAnalyticView analyticData, string scenePath)
        {
            return WithAddressable(analyticData?.AnalyticPath, scenePath);
        }

        /// <summary>
        /// One call feeds both ids: the view data drives interaction_id, and the scene path becomes
        /// BaseUid for ui_id.
        /// </summary>
        public InteractionAnalyticsEventDataCollector WithAddressable(IAddressableViewAnalyticsData analyticData, string scenePath)
        {
            baseAnalyticsData = analyticData;
            WithBaseUid(scenePath);
            return this;
        }

        public InteractionAnalyticsEventDataCollector WithParentAddressable(IAddressableAnalyticView parent)
        {
            parentAnalyticsData = parent?.AnalyticPath;
            return this;
        }
    }
}
