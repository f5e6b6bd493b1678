/*
 * Shows a club challenge's members in two forms: a compact widget that lists up to four members
 * with a progress count, and a detailed list that can move members who locked nothing into a
 * separate section once the challenge is riding. The constructor finds the named elements, keeps
 * the member list's first child as a reusable item template, empties both lists and hides the
 * widget, button and detail sections. SetData and SetDetailedData each store the challenge and
 * rebuild the lists from GetOrderedMembers. For each member, CanBePoked decides whether poking is
 * offered. The members button opens the full members screen for the stored challenge, and only
 * SetData makes it visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Content;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeMembersWidget : UitkTemplateScript
    {
        private readonly Label clubMembersCountLabel;
        private readonly Button clubMembersButton;
        private readonly VisualElement memberWidgetContainer;
        private readonly VisualElement memberDetailContainer;
        private readonly Label clubMembersDetailTitleLabel;
        private readonly Label clubMembersDetailCountLabel;
        private readonly VisualElement memberListContainer;
        private readonly VisualElement nonPokableMembersListContainer;

        private readonly VisualTreeAsset memberListItemAsset;

        private const int MaxMembersToShowInWidget = 4;

        private ClubChallengeDetailData challengeData;
        /// <summary>
        /// Read once at construction and may be null when no user is loaded; CanBePoked compares
        /// member ids against it to keep the user from poking themselves.
        /// </summary>
        private readonly string currentUserId;

        public ClubChallengeMembersWidget(VisualElement root) : base(root)
        {
            currentUserId = IoC.Get<IUserProfileManager>().GetUser()?.FirebaseUid;
            
            var header = root.AssertQ("ClubMembersHeader");
            memberWidgetContainer = header.AssertQ("ClubInfo");
            clubMembersCountLabel = memberWidgetContainer.AssertQ<Label>("MembersCount");
            memberDetailContainer = header.AssertQ("ClubDetailInfo");
            clubMembersDetailTitleLabel = memberDetailContainer.AssertQ<Label>("ClubMembersDetailTitle");
            clubMembersDetailCountLabel = memberDetailContainer.AssertQ<Label>("MembersDetailCount");
            clubMembersButton = header.AssertQ<Button>("ClubChallengeMembersLink");
            clubMembersButton.Clicked(OnMembersButtonClicked);
            
            memberListContainer = root.AssertQ("Members");
            // The template is taken before the list is cleared, so the markup must hold at least
            // one placeholder child under "Members".
            memberListItemAsset = memberListContainer[0].GetTemplate();
            memberListContainer.Clear();

            nonPokableMembersListContainer = root.AssertQ("NonPokableMembers");
            nonPokableMembersListContainer.Clear();
            

            // Kept hidden until SetData or SetDetailedData fills in real content.
            memberWidgetContainer.SetDisplay(false);
            clubMembersButton.SetDisplay(false);
            
            memberDetailContainer.SetDisplay(false);
        }
        
        /// <summary>
        /// Fills the compact widget. The item's total is the per-user locked-item limit, and poking
        /// from the item is switched off by passing false.
        /// </summary>
        public void SetData(ClubChallengeDetailData challengeDetailData, 
            int totalClubMembers, List<GroupUserData> clubMembers)
        {
            challengeData = challengeDetailData;
            memberListContainer.Clear();
            nonPokableMembersListContainer.Clear();

            var sortedMembers = GetOrderedMembers(challengeDetailData.MembersProgress,
                challengeDetailData.MembersProfilesDictionary, clubMembers);
            
            // The order is ascending by progress, so the widget shows the members who have done
            // the least. With ten sorted members, only the first four get items.
            foreach (var (memberProgress, profile) in sortedMembers.Take(MaxMembersToShowInWidget))
            {
                var member = new ClubChallengeMemberItem(memberListItemAsset.CloneTree());
                member.SetData(challengeDetailData.Id, memberProgress, profile, challengeDetailData.Phase,
                    challengeDetailData.Rules.MaxCountOfItemsLockedByUser, false,
                    CanBePoked(challengeDetailData, memberProgress, profile));
                memberListContainer.Add(member.Root);
            }

            // During Preparation the count is members who have locked items; in every other phase
            // ClubChallengeHelper supplies the completed count. Both are shown against
            // totalClubMembers.
            clubMembersCountLabel.text = challengeDetailData.Phase == ClubChallengePhase.Preparation
                ? I18n.Get("ClubChallengeMembersWidgetMembersCount", challengeDetailData.MembersWithLockedItemsCount, totalClubMembers)
                : I18n.Get("ClubChallengeMembersWidgetMembersCount", ClubChallengeHelper.MembersCompletedItemsCount(challengeDetailData), totalClubMembers);
            
            memberWidgetContainer.SetDisplay(true);
            clubMembersButton.SetDisplay(true);
        }

        /// <summary>
        /// Fills the detailed view. The count label adds club members to progress entries, so 5
        /// entries plus 3 club members shows 8. membersData must not be null here because its Count
        /// is read directly.
        /// </summary>
        public void SetDetailedData(ClubChallengeDetailData challengeDetailData,
            List<ClubChallengeMemberProgressData> membersData, ClubChallengePhase phase, string title, int totalRoute,
            bool pokeMembers, List<GroupUserData> clubMembers = null)
        {
            clubMembersDetailTitleLabel.text = title;
            clubMembersDetailCountLabel.text =
                I18n.Get("SocialClubChallengeMembersCount", membersData.Count + (clubMembers?.Count ?? 0));
            challengeData = challengeDetailData;

            memberListContainer.Clear();
            nonPokableMembersListContainer.Clear();

            var sortedMembers = GetOrderedMembers(membersData, challengeData.MembersProfilesDictionary, clubMembers);
            
            foreach (var (memberProgress, profile) in sortedMembers)
            {
                var member = new ClubChallengeMemberItem(memberListItemAsset.CloneTree());
                member.SetData(challengeData.Id, memberProgress, profile, phase, totalRoute, pokeMembers,
                    CanBePoked(challengeData, memberProgress, profile));

                // A member is moved to the non-participant list only when three things hold: the
                // phase is Riding, the member has no locked items, and every goal is already
                // locked (GoalsCount equals GoalsLockedCount). Otherwise the member stays in the
                // main list.
                if (phase == ClubChallengePhase.Riding)
                {
                    if (memberProgress?.LockedItems == null || !memberProgress.LockedItems.Any())
                    {
                        if (challengeData.GoalsCount == challengeData.GoalsLockedCount)
                        {
                            nonPokableMembersListContainer.SetDisplay(true);
                            member.SetNonParticipantState();
                            nonPokableMembersListContainer.Add(member.Root);
                            continue;
                        }
                    }
                }

                memberListContainer.Add(member.Root);
            }

            memberDetailContainer.SetDisplay(true);
        }

        /// <summary>
        /// Pairs each progress entry with its profile, using null when the dictionary or the key is
        /// missing. It then appends club members who have no progress entry, as a null progress
        /// with their own user profile. The result is sorted by locked-item count and then by
        /// completed count, ascending. An entry with no progress counts as 0 for both, so it sorts
        /// first. Example: A locked 2 and completed 1, B locked 2 and completed 0, C has no
        /// progress; the order is C, B, A.
        /// </summary>
        private static List<(ClubChallengeMemberProgressData, IPublicUserProfile)> GetOrderedMembers(
            List<ClubChallengeMemberProgressData> membersProgress, 
            Dictionary<string, IPublicUserProfile> profilesDictionary,
            List<GroupUserData> clubMembers)
        {
            if (membersProgress == null)
            {
                // We may not have any progress made at this time
                membersProgress = new List<ClubChallengeMemberProgressData>();
            }
            
            var orderedMembers = new List<(ClubChallengeMemberProgressData, IPublicUserProfile)>();

            foreach (var memberData in membersProgress)
            {
                IPublicUserProfile profile = null;
                profilesDictionary?.TryGetValue(memberData.FirebaseUid, out profile);
                orderedMembers.Add(new (memberData, profile));

            }

            if (clubMembers != null)
            {
                // The set of progress ids keeps a club member who already has a progress entry
                // from being listed twice.
                var progressUids = new HashSet<string>(membersProgress.Select(progress => progress.FirebaseUid));
                orderedMembers.AddRange(clubMembers.Where(clubMember => !progressUids.Contains(clubMember.User.FirebaseUid))
                    .Select<GroupUserData, (ClubChallengeMemberProgressData, IPublicUserProfile)>(clubMember => new (null, clubMember.User)));
            }

            return orderedMembers.OrderBy(member => member.Item1?.LockedItems.Count ?? 0)
                .ThenBy(member => member.Item1?.LockedItems.Count(item => item.Completed) ?? 0).ToList();
        }

        /// <summary>
        /// Takes the member id from the progress entry, or from the profile when there is no
        /// progress, and returns false when neither gives one. Otherwise all three conditions must
        /// hold: the member is not the current user, is not already in PokedFirebaseUids, and
        /// ClubChallengeHelper allows the poke.
        /// </summary>
        private bool CanBePoked(ClubChallengeDetailData challengeDetailData, 
            ClubChallengeMemberProgressData memberProgress, IPublicUserProfile memberProfile)
        {
            var memberFirebaseUid = memberProgress?.FirebaseUid ?? memberProfile?.FirebaseUid;
            if (string.IsNullOrEmpty(memberFirebaseUid))
                return false;
            
            // Disable poking ourselves, or people who are already poked, or other conditions
            return memberFirebaseUid != currentUserId && !challengeDetailData.PokedFirebaseUids.Contains(memberFirebaseUid)
                                                      && ClubChallengeHelper.CanPokeMember(challengeDetailData, memberProgress);
        }

        private void OnMembersButtonClicked()
        {
            // Depends on challengeData set by an earlier SetData call; the button stays hidden
            // until then.
            Screens.Push(new ClubChallengeMembersScreenAddress(challengeData.Id));
        }
    }
}
