/*
 * Extension helpers that connect UI objects to analytics. One group maps UI and domain enums to
 * the lowercase strings sent in events. Another derives readable names for screens and types. A
 * third finds or adds analytics components on UI elements through a shared generic helper that
 * initialises new components. The path helpers walk up the transform hierarchy to build
 * slash-separated, lowercased node paths with a depth limit.
 */
using System;
using System.Linq;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Training.Analytics;
using Sydenor.UI.Training.Analytics;
using PeldaRia.Analytics;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.EventSystems;
using EventDetailState = Sydenor.UI.UIToolkit.Detail.EventButtonsController.EventDetailState;
using Sydenor.UI.Common.Screens;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public static class UiAnalyticsExtensions
    {
        /// <summary>
        /// Joinable and Joined map to the register and unregister actions; EnterLobby and
        /// EnterEvent map to lobby and enter.
        /// </summary>
        public static string ToAnalyticValue(this EventDetailState type)
        {
            switch (type)
            {
                case EventDetailState.Joinable:
                    return "register";
                case EventDetailState.Joined:
                    return "unregister";
                case EventDetailState.EnterLobby:
                    return "lobby";
                case EventDetailState.EnterEvent:
                    return "enter";
                default:
                    // Any other state falls back to its enum name, lowercased with the current
                    // culture, instead of a fixed string.
                    return type.ToString().ToLower();
            }
        }

        public static string ToAnalyticValue(this RideNextAnalyticsActionType type)
        {
            switch (type)
            {
                case RideNextAnalyticsActionType.FailedToShowDialog:
                    return "failed_to_show_dialog";
                case RideNextAnalyticsActionType.AcceptViaClick:
                    return "accept_via_click";
                case RideNextAnalyticsActionType.AcceptViaPedalling:
                    return "accept_via_pedalling";
                case RideNextAnalyticsActionType.AcceptViaCompApp:
                    return "accept_via_comp_app";
                case RideNextAnalyticsActionType.DeclineViaClick:
                    return "decline_via_click";
                case RideNextAnalyticsActionType.DeclineViaCompApp:
                    return "decline_via_comp_app";
                case RideNextAnalyticsActionType.AcceptRideAgain:
                    return "accept_ride_again";
                // Unmapped actions report "unknown" instead of the enum name.
                default: return "unknown";
            }

        }

        public static string ToAnalyticValue(this RideNextType type)
        {
            switch (type)
            {
                case RideNextType.Route:
                    // Route rides are reported as just_ride.
                    return "just_ride";
                case RideNextType.Workout:
                    return "workout";
                default:
                    return "unknown";
            }
        }

        public static string ToAnalyticValue(this RideNextMode mode)
        {
            switch (mode)
            {
                case RideNextMode.Ride:
                    return "ride";
                case RideNextMode.Challenge:
                    return "challenge";
                case RideNextMode.RideLater:
                    // RideLater uses a hyphen, unlike the underscore style of the other mappers.
                    return "ride-later";
                default:
                    return "unknown";
            }
        }

        public static string ToAnalyticValue(this NewFtpEstimatedAnalyticsActionType type)
        {
            switch (type)
            {
                case NewFtpEstimatedAnalyticsActionType.AutoModeOk:
                    return "ok";
                case NewFtpEstimatedAnalyticsActionType.ManualModeSave:
                    return "save";
                case NewFtpEstimatedAnalyticsActionType.ManualModeDoNotSave:
                    return "do_not_save";
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// Elevation, IndoorCyclingExperience and OutdoorCyclingExperience get shortened names; any
        /// parameter not listed falls back to its enum name lowercased with the invariant culture.
        /// </summary>
        public static string ToAnalyticValue(this ClubLeaderboardManager.SortingParameter type)
        {
            switch (type)
            {
                case ClubLeaderboardManager.SortingParameter.Distance:
                    return "distance";
                case ClubLeaderboardManager.SortingParameter.Elevation:
                    return "elevation_gain";
                case ClubLeaderboardManager.SortingParameter.ActiveTime:
                    return "active_time";
                    case ClubLeaderboardManager.SortingParameter.IndoorCyclingExperience:
                    return "indoor";
                case ClubLeaderboardManager.SortingParameter.OutdoorCyclingExperience:
                    return "outdoor";
                case ClubLeaderboardManager.SortingParameter.MemberSince:
                    return "member_since";
                default:
                    return type.ToString().ToLowerInvariant();
            }
        }
        
        /// <summary>
        /// Returns the longest common leading prefix of the type's name and its base type's name.
        /// Example: AnalyticsComponentScreen with base AnalyticsComponentBase matches character by
        /// character up to index 18, where S and B differ, giving AnalyticsComponent.
        /// </summary>
        public static string GetSharedName(this Type type)
        {
            var name = type.Name;
            var baseType = type.BaseType;
            // Types with no base type, such as System.Object or interfaces, return their own name.
            if (baseType == null)
            {
                return name;
            }

            var baseName = baseType.Name;
            var index = 0;
            while (index < name.Length && index < baseName.Length && name[index].Equals(baseName[index]))
            {
                index++;
            }

            // When even the first characters differ the prefix is empty, so the full type name is
            // used instead.
            if (index >= 1)
            {
                return name.Substring(0, index);
            }

            return type.Name;
        }

        /// <summary>
        /// Derives a screen name. A missing screen gives an empty string. When a controller exists,
        /// the result is the controller's class name without a trailing Controller suffix;
        /// otherwise it is the shared-prefix name of the screen type.
        /// </summary>
        public static string GetScreenName(this BaseScreen screen)
        {
            if (!screen)
            {
                return string.Empty;
            }

            var control = screen.GetController();

            if (!control)
            {
                return screen.GetType().GetSharedName();
            }

            var name = control.GetType().Name;

            // Example: a controller class SettingsController gives Settings. A name without the
            // suffix is returned unchanged.
            if (name.EndsWith("Controller"))
            {
                name = name.Remove(name.Length - "Controller".Length);
            }

            return name;
        }

        /// <summary>
        /// Reuses a component of type T already on the GameObject. Only a newly added component
        /// gets Initialize called, so an existing component keeps its state.
        /// </summary>
        static T GetAnalytics<T>(this UIBehaviour uiT) where T: AnalyticsComponentBase
        {
            var analytic = uiT.GetComponent<T>();
            if(analytic != null) { return analytic; }

            analytic = uiT.AddComponent<T>();
            analytic.Initialize();
            return analytic;
        }
        
        /// <summary>This returns the analytics component for the UiButton.</summary>
        /// <param name="uiButton">UiButton object.</param>
        /// <returns>AnalyticsComponentButton for the UiButton.</returns>
        public static AnalyticsComponentButton GetAnalytics(this UIButton uiButton)
        {
            return uiButton.GetAnalytics<AnalyticsComponentButton>();
        }

        /// <summary>This returns the analytics component for the UiButton.</summary>
        /// <param name="uiButton">UiButton object.</param>
        /// <returns>AnalyticsComponentAddressableButton for the UiButton.</returns>
        public static AnalyticsComponentAddressableButton GetAddressableAnalytics(this UIButton uiButton)
        {
            return uiButton.GetAnalytics<AnalyticsComponentAddressableButton>();
        }

        /// <summary>
        /// Unlike GetAddressableAnalytics, this also calls Init on every call, including when the
        /// component already existed.
        /// </summary>
        public static AnalyticsComponentAddressableButton AddAddressableButtonAnalytics(this UIButton uiButton)
        {
            var analytics = uiButton.GetAnalytics<AnalyticsComponentAddressableButton>();
            analytics.Init();
            return analytics;
        }

        public static AnalyticsComponentAddressableButton AddAddressableButtonAnalytics(this UnityEngine.UI.Button button)
        {
            var analytics = button.GetAnalytics<AnalyticsComponentAddressableButton>();
            analytics.Init();
            return analytics;
        }
        
        public static AnalyticsComponentAddressableButton AddAddressableButtonAnalytics(UIRect uiButton)
        {
            var analytics = uiButton.GetAnalytics<AnalyticsComponentAddressableButton>();
            analytics.Init();
            return analytics;
        }

        /// <summary>
        /// Refresh the analytics addressable id when a addressable button reactive.
        /// </summary>
        public static void RefreshAddressableButtonAnalytics(this UIButton uiButton)
        {
            // Refresh runs on the existing component or on one newly added here, so a button
            // without analytics gains a component.
            var buttonAnalytics = uiButton.GetAnalytics<AnalyticsComponentAddressableButton>();
            buttonAnalytics.Refresh();
        }

        public static AnalyticsComponentAddressableFilterButton AddAddressableFilterButtonAnalytics(this Common.Search.SearchFilterButtonView filterButton)
        {
            var analytics = filterButton.GetAnalytics<AnalyticsComponentAddressableFilterButton>();
            analytics.Init();
            return analytics;
        }

        /// <summary>This removes the interaction analytics component from the UiButton.</summary>
        /// <param name="uiButton">UiButton object.</param>
        public static void RemoveInteractionAnalytics(this UIButton uiButton)
        {
            // GetComponent with the abstract base type finds a component of any derived type, such
            // as AnalyticsInteractionComponentList. Nothing happens when none is present.
            var interaction = uiButton.GetComponent<AnalyticsInteractionComponentBase>();
            if (interaction != null)
            {
                interaction.Destroy();
            }
        }

        /// <summary>This returns the analytics component for the UiView.</summary>
        /// <param name="uiView">UiView object.</param>
        /// <returns>AnalyticsComponentView for the UiView.</returns>
        public static AnalyticsComponentView GetAnalytics(this UIView uiView)
        {
            return uiView.GetAnalytics<AnalyticsComponentView>();
        }

        /// <summary>This returns the analytics component for the UiListView.</summary>
        /// <param name="uiView">UiListView object.</param>
        /// <returns>AnalyticsInteractionComponentList for the UiListView.</returns>
        public static AnalyticsInteractionComponentList GetListInteractionAnalytics(this UIListView uiView)
        {
            return uiView.GetAnalytics<AnalyticsInteractionComponentList>();
        }

        public static global::PeldaRia.Analytics.IAddressableAnalyticView GetParentAddressableAnalyticsView(this MonoBehaviour uiView)
        {
            if (uiView == null)
            {
                return null;
            }

            // The search starts at the parent, so an addressable view on uiView's own GameObject
            // is not returned. GetComponentInParent then checks the parent and each ancestor above
            // it.
            var parent = uiView.transform.parent;
            if (parent == null)
            {
                return null;
            }

            return parent.GetComponentInParent<IAddressableAnalyticView>();
        }

        /// <summary>
        /// Builds a path of at most maxDeep nodes that ends at current, with ancestors first.
        /// Example: for Canvas &gt; Main.Panel &gt; Button and maxDeep 2, Button recurses to
        /// Main.Panel with 1, which stops and returns panel, giving panel/button. A maxDeep of 1 or
        /// less returns only the current node.
        /// </summary>
        public static string GetAnalyticsPath(this Transform current, int maxDeep)
        {
            if (current.parent == null || maxDeep <= 1)
            {
                return ProcessNode(current.name);
            }
            // The assignment inside the argument only passes maxDeep minus one; the changed local
            // is not read afterwards.
            return GetAnalyticsPath(current.parent, maxDeep = maxDeep - 1) + "/" + ProcessNode(current.name);
        }

        /// <summary>
        /// Same walk, but the current node is left out unless it is the root or maxDeep is 1 or
        /// less. Example: Button under Canvas &gt; Main.Panel with maxDeep 3 calls
        /// GetAnalyticsPath(Main.Panel, 2), which returns canvas/panel.
        /// </summary>
        public static string GetParentAnalyticsPath(this Transform current, int maxDeep)
        {
            if (current.parent == null || maxDeep <= 1)
            {
                return ProcessNode(current.name);
            }

            return GetAnalyticsPath(current.parent, maxDeep = maxDeep - 1);
        }

        /// <summary>
        /// Keeps only the text after the last dot and lowercases it with the current culture, so
        /// Main.Panel becomes panel and a name without dots is only lowercased.
        /// </summary>
        private static string ProcessNode(string name)
        {
            if (name.Contains("."))
            {
                name = name.Substring(name.LastIndexOf(".", StringComparison.Ordinal) + 1);
            }

            return name.ToLower();
        }
    }
}
