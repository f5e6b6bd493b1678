/*
 * Shows a titled list of at most five group members, filled in asynchronously and optionally
 * restricted to members who are online. The constructor looks up the named elements, keeps the
 * list's first child as the item template and empties the list. SetData sets the title and the
 * status label right away, then starts a background load. That load asks the controller for
 * statuses and member data, then rebuilds the list. Errors are logged as warnings, and the items
 * already shown stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social
{
    public class GroupMembersWidget : UitkTemplateScript
    {
        readonly Label titleLabel;
        readonly Label activeLabel;
        readonly VisualElement memberItems;
        readonly VisualTreeAsset memberItemAsset;
        readonly Button showAllButton;

        readonly GroupMembersController controller;

        const int MaxDisplayedMembers = 5;

        public GroupMembersWidget(VisualElement root, Action showAllAction) : base(root)
        {
            controller = new GroupMembersController();

            titleLabel = root.AssertQ<Label>("Title");
            activeLabel = root.AssertQ<Label>("CurrentlyActive");
            memberItems = root.AssertQ<VisualElement>("MemberItemsList");
            // The list must contain at least one child in the layout, because that child becomes
            // the template cloned for every member and is then removed by the Clear below.
            memberItemAsset = memberItems[0].GetTemplate();
            memberItems.Clear();

            showAllButton = root.AssertQ<Button>("ShowAll");
            if (showAllAction != null)
            {
                showAllButton.Clicked(showAllAction, "group-members/show-all-button");
            }
        }

        public void SetData(List<GroupUserData> members, string titleText, bool showStatus,
            CancellationToken ct = default)
        {
            titleLabel.text = titleText;
            activeLabel.SetDisplay(showStatus);

            // The call is not awaited, so SetData returns before the member items appear.
            LoadMembersData(members, showStatus, ct).AsyncCall();
        }

        async Task LoadMembersData(List<GroupUserData> members, bool showStatus, CancellationToken ct)
        {
            try
            {
                List<(GroupUserData, Backend.User.Model.UserOnlineState)> statuses;

                if (showStatus)
                {
                    var statusList = await controller.GetUsersStatusAsync(members, ct);
                    // If the status lookup returns null, the first five members are shown with
                    // Unknown state and no online filtering; otherwise only online members are
                    // kept, up to five (for example, 8 members with 3 online shows 3).
                    statuses = statusList == null
                        ? members.Take(MaxDisplayedMembers).Select(m => (m, Backend.User.Model.UserOnlineState.Unknown)).ToList()
                        : statusList.Where(x => controller.IsUserOnline(x.Item2)).Take(MaxDisplayedMembers).ToList();
                }
                else
                {
                    // Without status display, all members are candidates and only the first five
                    // are taken.
                    statuses = members.Take(MaxDisplayedMembers)
                        .Select(m => (m, Backend.User.Model.UserOnlineState.Unknown)).ToList();
                }

                var result = await controller.GetMembersDataAsync(statuses, ct);

                // A null or empty result leaves the previously rendered items untouched rather
                // than clearing the list.
                if (result != null && result.Count > 0)
                {
                    SetMembers(result);
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to load group members data");
            }
        }

        void SetMembers(List<GroupMemberData> members)
        {
            // Clearing first makes each successful load replace the items instead of appending to
            // them.
            memberItems.Clear();
            for (int i = 0; i < members.Count; i++)
            {
                var member = members[i];
                memberItems.Add(new GroupMembersListItem(memberItemAsset.CloneTree(), member).Root);
            }

            memberItems.SetDisplay(true);
        }
    }
}
