/*
 * Renders one club member's row in a club challenge: avatar, username, a progress counter, one
 * progress pip per route, a lock icon and a poke button. SetData picks the numbers by phase. In
 * Preparation the counter shows routes locked out of totalRoutes, and in Riding it shows locked
 * routes completed out of routes locked. Each pip's style comes from a switch on phase, index and
 * whether the member is finished. The poke button sends a poke through the ClubChallengeManager
 * resolved in SetData, so SetData must run before it can be clicked. SetNonParticipantState hides
 * the poke button and marks the row.
 */
using Caliburn.Micro;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using SoldeTia.Bff.Model.Response;

using System;
using System.Linq;
using System.Threading.Tasks;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeMemberItem : UitkTemplateScript
    {
        private readonly VisualElement userDataClickable;
        private readonly RemoteImage avatarImage;
        private readonly Label userNameLabel;

        private readonly Label lockedRoutesLabel;
        private readonly Label totalRoutesLabel;
        private readonly Label slashLabel;
        private readonly VisualElement lockIcon;
        private readonly VisualElement progressElements;

        private readonly Button pokeMemberButton;
        private string challengeId;
        /// <summary>
        /// Taken from the progress data first and from the profile only when that is missing. The
        /// poke request uses it.
        /// </summary>
        private string memberFirebaseUid;

        private const string LockedClassName = "blocked";
        private const string LockedCompletedClassName = "blocked-outlined";
        private const string CompletedClassName = "completed";
        private const string ProgressLockedClassName = "on";
        private const string ProgressBonusClassName = "outlined";
        private const string ProgressBonusCompletedClassName = "completed-outlined";
        private const string ProgressClassName = "progress-element";
        private const string NonParticipantClassName = "non-participant";

        /// <summary>
        /// Resolved in SetData, so PokeMember relies on SetData having run.
        /// </summary>
        private ClubChallengeManager clubChallengeManager;

        public ClubChallengeMemberItem(VisualElement root) : base(root)
        {
            userDataClickable = root.AssertQ("ClubMembersUserData");
            avatarImage = userDataClickable.AssertQ<RemoteImage>("AvatarImage");
            userNameLabel = userDataClickable.AssertQ<Label>("Username");

            var progressData = root.AssertQ("ClubMembersProgressData");
            progressElements = progressData.AssertQ("ProgressElements");
            lockIcon = progressData.AssertQ("LockIcon");
            lockedRoutesLabel = progressData.AssertQ<Label>("ProgressDone");
            slashLabel = progressData.AssertQ<Label>("ProgressSlash");
            totalRoutesLabel = progressData.AssertQ<Label>("ProgressGoal");

            pokeMemberButton = progressData.AssertQ<Button>("PokeMemberButton");
            pokeMemberButton.Clicked(OnPokeMemberButtonClicked);
            // Hidden until SetData decides from showPokeButton.
            pokeMemberButton.SetDisplay(false);
        }

        public void SetData(string challengeId, ClubChallengeMemberProgressData clubChallengeMemberProgress, IPublicUserProfile userProfile,
            ClubChallengePhase challengePhase, int totalRoutes, bool showPokeButton, bool pokeEnabled)
        {
            clubChallengeManager = IoC.Get<ClubChallengeManager>();
            this.challengeId = challengeId;
            // Saved for the poke request, together with challengeId above.
            memberFirebaseUid = clubChallengeMemberProgress?.FirebaseUid ?? userProfile?.FirebaseUid;
            avatarImage.Url = userProfile?.ProfileImageUrl;
            userNameLabel.text = userProfile?.Username;
            pokeMemberButton.SetDisplay(showPokeButton);
            pokeMemberButton.SetSoftEnabled(pokeEnabled);

            // Populate max progress counts
            // Progress values ALWAYS include locked items too!
            var hasLockedItems = clubChallengeMemberProgress?.LockedItems is not null &&
                                 clubChallengeMemberProgress.LockedItems.Count > 0;
            var totalLockedCount = hasLockedItems ? clubChallengeMemberProgress.LockedItems.Count : 0;
            // Null progress or an empty locked list gives 0 for both counts, and memberFinished is
            // then false. In Preparation a member is finished when all routes are locked (5 of 5)
            // or LockingCompleted is set (3 of 5 with the flag). In Riding a member is finished
            // when every locked route is completed (3 of 3).
            var totalCompletedCount = hasLockedItems
                ? clubChallengeMemberProgress.LockedItems.Count(item => item.Completed)
                : 0;

            // Set progress values for number labels
            var memberFinished = hasLockedItems &&
                                 (challengePhase == ClubChallengePhase.Preparation
                                     ? (totalLockedCount == totalRoutes || clubChallengeMemberProgress.LockingCompleted)
                                     : totalCompletedCount == totalLockedCount);

            // Treated as false when there is no progress data.
            var lockingCompleted = clubChallengeMemberProgress?.LockingCompleted ?? false;

            // The finished style is "blocked" in Preparation and "completed" in Riding, and it is
            // applied only while memberFinished is true.
            var labelsBlockedClassName = challengePhase == ClubChallengePhase.Preparation ? LockedClassName : CompletedClassName;
            lockedRoutesLabel.text = challengePhase == ClubChallengePhase.Preparation
                ? totalLockedCount.ToString()
                : totalCompletedCount.ToString();

            lockedRoutesLabel.EnableInClassList(labelsBlockedClassName, memberFinished);
            slashLabel.EnableInClassList(labelsBlockedClassName, memberFinished);
            // In Riding the denominator is the member's own locked count, not totalRoutes. With 5
            // routes, 3 locked and 1 completed, the counter reads 1/3.
            totalRoutesLabel.text = challengePhase == ClubChallengePhase.Preparation
                ? totalRoutes.ToString()
                : totalLockedCount.ToString();
            totalRoutesLabel.EnableInClassList(labelsBlockedClassName, memberFinished);

            // Populate progress elements
            progressElements.Clear();
            // One pip per route; with zero or negative totalRoutes no pips are drawn.
            for (var i = 0; i < totalRoutes; i++)
            {
                var element = new VisualElement();
                element.AddToClassList(ProgressClassName);

                // The first matching arm wins. Preparation, 2 of 5 locked, not finished: pips 0–1
                // "on", 2–4 plain. Preparation, finished through LockingCompleted with 3 of 5
                // locked: pips 0–2 "blocked", 3–4 "blocked-outlined". Riding, 3 locked, 1
                // completed, 5 routes, not finished: pip 0 "on", pips 1–2 plain, pips 3–4
                // "outlined". Riding when finished: completed pips "completed", the rest
                // "completed-outlined".
                var visualClassName = challengePhase switch
                {
                    ClubChallengePhase.Preparation when !memberFinished => i < totalLockedCount
                        ? ProgressLockedClassName
                        : null,
                    ClubChallengePhase.Preparation when lockingCompleted && i >= totalLockedCount => LockedCompletedClassName,
                    ClubChallengePhase.Preparation => LockedClassName,
                    ClubChallengePhase.Riding when i < totalCompletedCount =>
                        memberFinished ? CompletedClassName : ProgressLockedClassName,
                    ClubChallengePhase.Riding when memberFinished => ProgressBonusCompletedClassName,
                    ClubChallengePhase.Riding when i >= totalLockedCount => ProgressBonusClassName,
                    _ => null
                };

                // A null result leaves a plain pip with only the base class.
                if (visualClassName != null)
                {
                    element.EnableInClassList(visualClassName, true);
                }

                progressElements.Add(element);
            }

            // Set lock icon
            lockIcon.style.backgroundImage = ClubChallengeHelper.GetPhaseIcon(challengePhase);
            lockIcon.EnableInClassList(labelsBlockedClassName, memberFinished);

            // Opens the member's detail screen using the profile's uid, which can differ from the
            // uid used for poking.
            userDataClickable.Clicked(() =>
                Screens.Push(new UserDetailScreenAddress(userProfile?.FirebaseUid, true, false)));
        }

        public void SetNonParticipantState()
        {
            pokeMemberButton.SetDisplay(false);
            // Adds the "non-participant" class to the row root for styling and hides poking,
            // whatever SetData chose.
            Root.AddToClassList(NonParticipantClassName);
        }

        private void OnPokeMemberButtonClicked()
        {
            // Runs as fire-and-forget; PokeMember handles its own errors.
            PokeMember().AsyncCall();
        }

        private async Task PokeMember()
        {
            try
            {
                // Disabled before the request so repeated taps cannot send more pokes while it is
                // in flight.
                pokeMemberButton.SetSoftEnabled(false);
                await clubChallengeManager.SendClubChallengePokeAsync(challengeId, memberFirebaseUid);
            }
            catch (ClubChallengeException ex) when (ex.ErrorType is ClubChallengeExceptionReason.WrongPhase or
                                                    ClubChallengeExceptionReason.AlreadyPoked)
            {
                // WrongPhase and AlreadyPoked mean a retry cannot succeed, so the button stays
                // disabled and this is logged only at info level.
                Log.Info(
                    "Club challenge member can no longer be poked [ChallengeId: {ChallengeId}, MemberId: {MemberId}, Reason: {Reason}]",
                    challengeId,
                    memberFirebaseUid,
                    ex.ErrorType);
            }
            catch (Exception ex)
            {
                // Any other failure re-enables the button so the user can try again, and it is
                // logged as a warning.
                pokeMemberButton.SetSoftEnabled(true);
                Log.Warn(ex, "Failed to poke club challenge member [ChallengeId: {ChallengeId}, MemberId: {MemberId}]", challengeId, memberFirebaseUid);
            }
        }
    }
}
