/*
 * Builds the flyby riders list and wires its directional navigation. Set hides the whole table
 * when there are no riders. Otherwise it shows a spinner sized to the rows while an async call
 * marks which riders are friends, then clones at most ten rows from the template. Each row's
 * add-friend action is wrapped so an analytics event fires first. NestedNavigation works on the
 * rows Set has already added: it chains their backgrounds up and down, links each displayed
 * add-friend button to its row, and hands the caller's targets to every edge through Prepend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class FlybyRidersTable : UitkTemplateScript
    {
        private const string RiderItemUssClassName = "rider-item";

        /// <summary>
        /// Row height plus RiderItemTopMargin gives the spinner's placeholder height per rider.
        /// </summary>
        private const float RiderItemHeight = 72f;
        private const float RiderItemTopMargin = 2f;
        private const int MaxDisplayedRiders = 10;

        private readonly VisualTreeAsset riderItemTemplate;
        private readonly VisualElement ridersList;

        private readonly VisualElement header;
        private readonly VisualElement footer;

        private readonly LoadingSpinner loadingSpinner;

        public FlybyRidersTable(VisualElement root, VisualTreeAsset riderItemTemplate)
            : base(root)
        {
            this.riderItemTemplate = riderItemTemplate;
            ridersList = root.Q("RidersList");
            header = Root.AssertQ("Header");
            footer = Root.AssertQ("Footer");
            loadingSpinner = Root.AssertQ<LoadingSpinner>("LoadingSpinner");
        }

        public async Task Set(
            ActivitySummaryFlyByRidersViewModel viewModel,
            Func<List<ActivitySummaryFlyByRiderViewModel>, Task> setRidersAsFriendsFunc,
            Func<string, Task> addFriendAction
        )
        {
            var flybyRiders = viewModel.FlyByRiders;
            // A null or empty list hides the table before the friend lookup is called, so the rest
            // of Set can rely on at least one rider.
            if (flybyRiders.IsNullOrEmpty())
            {
                SetDisplay(false);
                return;
            }

            // Uses the full rider count, not the ten-row cap. For example, 15 riders give 15 × (72
            // + 2) = 1110.
            loadingSpinner.style.height = flybyRiders.Count * (RiderItemHeight + RiderItemTopMargin);
            loadingSpinner.SetDisplay(true);
            ridersList.SetDisplay(false);
            footer.SetDisplay(false);

            // A failed friend lookup is only logged. Rows are still built with whatever IsFriend
            // values the view models already hold.
            try
            {
                await setRidersAsFriendsFunc(flybyRiders);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to identify friends in flyby riders list");
            }

            loadingSpinner.SetDisplay(false);
            ridersList.SetDisplay(true);
            footer.SetDisplay(true);

            // Clearing first means a repeated Set replaces the rows instead of appending to them.
            ridersList.Clear();

            for (var i = 0; i < flybyRiders.Count && i < MaxDisplayedRiders; i++)
            {
                var rider = flybyRiders[i];
                ridersList.Add(CreateRiderItem(
                        rider,
                        id =>
                        {
                            // Fires an analytics event before each add-friend request. Its name is
                            // prefixed with the parent screen's analytic name, if a parent screen
                            // is set.
                            AnalyticsExtensions.Fire($"{ParentScreen?.AnalyticName}/flyby/add-friend", "flyby/add-friend");
                            return addFriendAction(id);
                        })
                    .Root);
            }

            // Row 0 exists because of the empty check above. Its button's inline width becomes the
            // header's right margin, so the header columns line up with the row columns beside the
            // button.
            var firstAddFriendButton = ridersList[0].AssertQ<Button>("AddFriendButton");
            var infoFields = header.AssertQ("InfoFields");
            infoFields.style.marginRight = firstAddFriendButton.style.width;
        }

        public void NestedNavigation(
            INavigationSetup navigation,
            UitkNavigation.NavTarget up = default,
            UitkNavigation.NavTarget down = default,
            UitkNavigation.NavTarget left = default,
            UitkNavigation.NavTarget right = default
        )
        {
            // Rows are found by the class CreateRiderItem adds. Each row's "Background" child is
            // the element that takes focus.
            var items = Root
                .Query(className: RiderItemUssClassName)
                .ToList()
                .Select(x => x.AssertQ("Background"))
                .ToList();
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // The first row has no row above it and the last has none below, so null goes to
                // Prepend there.
                var upItem = i == 0 ? null : items[i - 1];
                var downItem = i == items.Count - 1 ? null : items[i + 1];
                var addFriendButton = item.AssertQ("AddFriendButton");
                // Only buttons hidden through display are dropped as targets. Friend rows keep
                // display on with hidden visibility, so this check keeps their buttons.
                if (!addFriendButton.GetDisplay()) addFriendButton = null;
                item.Navigation(navigation)
                    .Left(left.Prepend(addFriendButton))
                    .Right(right.Prepend(addFriendButton))
                    .Up(up.Prepend(upItem))
                    .Down(down.Prepend(downItem));
                // The button's left and right both lead back to its row, and up and down match the
                // row's.
                if (null != addFriendButton)
                    addFriendButton.Navigation(navigation)
                        .Left(item)
                        .Right(item)
                        .Up(up.Prepend(upItem))
                        .Down(down.Prepend(downItem));
            }
        }

        private FlybyRiderItem CreateRiderItem(
            ActivitySummaryFlyByRiderViewModel riderInfo,
            Func<string, Task> addFriendAction
        )
        {
            var item = (VisualElement)riderItemTemplate.CloneTree();
            item.AddToClassList(RiderItemUssClassName);
            // Without flexShrink 0, a long list could squeeze rows below their fixed height.
            item.style.flexShrink = 0f;
            item.style.marginTop = RiderItemTopMargin;
            return new FlybyRiderItem(item, riderInfo, addFriendAction);
        }
    }
}
