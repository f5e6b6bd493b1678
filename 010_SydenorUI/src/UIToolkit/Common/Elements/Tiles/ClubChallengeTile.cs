/*
 * Renders a club challenge as a tile. Set copies a view model into labels, remote images,
 * attributes and tags, and into either a goal progress bar or a row of per-user lock slots. It
 * also picks the click action and info text from the challenge phase and the user's standing. Set
 * calls its helpers in a fixed order: SetExtraInfo decides whether the info container stays
 * visible, and that visibility, stored in isExtraInfoShown, then decides whether AddAttributes and
 * SetProgress show anything. The view model is kept in tileData so a per-minute update can rebuild
 * the description, and tiny tiles swap the info text for a title and add a phase tag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using MPCommon.Messages;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Design3 = Sydenor.UI.Common.Consts.Colors.Design3;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Clubs;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Social;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class ClubChallengeTile : Tile
    {
        /// <summary>
        /// Period of the update registered in Set, so phase timing text in the description moves
        /// forward minute by minute.
        /// </summary>
        private static readonly TimeSpan CountdownRefreshInterval = TimeSpan.FromMinutes(1);

        private readonly Label descriptionLabel;
        private readonly ProgressBar progress;
        private readonly RemoteImage badgeBackground;
        private readonly RemoteImage logoImage;
        
        private readonly VisualElement infoContainer;
        private readonly Label extraInfoLabel;
        private readonly Button extraInfoButton;

        private readonly VisualElement userProgress;
        private readonly VisualElement userProgressElements;

        /// <summary>
        /// Set only by the constructor; tiny tiles show a fixed title in the info container, a
        /// phase tag, and count-based descriptions in place of phase timing text.
        /// </summary>
        private readonly bool isTiny;
        
        /// <summary>
        /// Last view model passed to Set; the periodic update reads it, so it always describes the
        /// most recently set data.
        /// </summary>
        private ClubChallengeTileViewModel tileData;
        /// <summary>
        /// True when the info container is still visible after SetExtraInfo on a non-tiny tile;
        /// while true, attributes and both progress displays are hidden.
        /// </summary>
        private bool isExtraInfoShown;

        private const string ProgressElementClassName = "progress-element";
        /// <summary>
        /// Every lock slot gets the progress class. When the user's locked count equals the
        /// maximum, every slot also gets the blocked class; otherwise only slots below the count
        /// get the on class.
        /// </summary>
        private const string LockedClassName = "blocked";
        private const string ProgressLockedClassName = "on";

        /// <summary>
        /// Clones the template for the given size; only the Tiny size sets isTiny.
        /// </summary>
        public ClubChallengeTile(TileSizeType sizeType, ClubChallengeTileViewModel data = null) : this(UitkTileAssets.GetClubChallengeTile(sizeType).CloneTree(),
            data, sizeType == TileSizeType.Tiny)
        {
        }

        /// <summary>
        /// AssertQ marks elements the template must contain, while the logo, the extra info button
        /// and the Progress block use Q and may be absent, so later code null-checks them.
        /// </summary>
        public ClubChallengeTile(VisualElement root, ClubChallengeTileViewModel data = null, bool isTiny = false) : base(root: root)
        {
            this.isTiny = isTiny;
            
            descriptionLabel = root.AssertQ<Label>("DescriptionLabel");
            progress = root.AssertQ<ProgressBar>("ProgressBar");
            badgeBackground = root.AssertQ<RemoteImage>("BadgeBackground");
            logoImage = root.Q<RemoteImage>("LogoImage");
            
            infoContainer = root.AssertQ<VisualElement>("InfoContainer");
            extraInfoLabel = infoContainer.AssertQ<Label>("ExtraInfoLabel");
            extraInfoButton = infoContainer.Q<Button>("ExtraInfoButton");
            if (extraInfoButton != null) extraInfoButton.focusable = false;
            
            userProgress = root.Q("Progress");
            if (userProgress != null)
            {
                // The slot container is assigned only here, and SetUserProgress is reached only
                // when userProgress is not null, so it is never read unassigned.
                userProgressElements = userProgress.AssertQ("ProgressElements");
            }

            if (data != null)
            {
                Set(data);
            }
        }
        
        /// <summary>
        /// Can be called again on the same tile, since it re-derives each visible part from data;
        /// data must not be null because its members are read directly.
        /// </summary>
        public void Set(ClubChallengeTileViewModel data)
        {
            Analytics = data.Analytics;
            
            tileData = data;
            
            descriptionLabel.SetTextOrHide(GetDescriptionText(data));
            badgeBackground.Url = data.BackgroundImageUrl;
            if (logoImage != null)
            {
                logoImage.Url = data.LogoImageUrl;
            }
            
            // Reset to visible first so a container hidden by an earlier Set does not carry over;
            // SetExtraInfo may hide it again through SetDefaultInfo.
            infoContainer.SetDisplay(true);
            
            SetExtraInfo(data);
            // Must be read after SetExtraInfo, because only the non-upcoming path of
            // SetDefaultInfo hides the container; AddAttributes and SetProgress depend on this
            // flag.
            isExtraInfoShown = infoContainer.GetDisplay();

            // Tiny tiles always show the title instead of the state text but count as not showing
            // extra info, so attributes and progress stay visible; the click action chosen above
            // is kept.
            if (isTiny)
            {
                infoContainer.SetDisplay(true);
                extraInfoLabel.text = I18n.Get("ClubChallengeTitle");
                isExtraInfoShown = false;
            }
            
            AddAttributes(data);
            
            SetProgress(data);

            if (isTiny)
            {
                SetPhaseTag(data);
            }

            Root.DeactivateChildrenPicking();
            
            RegisterUpdateFunc(UpdateDescriptionLabel, CountdownRefreshInterval);
            
            // When ContextData is null, a null caption tag is passed.
            SetCaptionTag(data.ContextData?.CaptionTag);
        }

        /// <summary>
        /// Non-participants always get the join text and a rules screen action. Participants get a
        /// state from ClubChallengeHelper, and the switch maps each state to label text, button
        /// text and a ClickAction, which is then attached to the button if the template has one.
        /// </summary>
        private void SetExtraInfo(ClubChallengeTileViewModel data)
        {
            if (!data.IsUserParticipating)
            {
                extraInfoLabel.text = I18n.Get("ClubChallengeJoinClubDescriptionLabel");
                
                SetButtonText(I18n.Get("ClubChallengeViewDetailsButton").ToUpper());
                ClickAction = () =>
                {
                    ClubChallengeRulesScreen rulesScreen = Screens.Create<ClubChallengeRulesScreen>();
                    // The rules screen is filled with the logo, the goal count and the rules'
                    // minimum and per-user lock limits.
                    rulesScreen.SetData(data.LogoImageUrl, data.GoalsCount, data.Rules.MinCountOfItemsLockedToCompleteChallenge, data.Rules.MaxCountOfItemsLockedByUser);
                    Screens.Push(rulesScreen);
                };
                extraInfoButton?.Clicked(ClickAction);
                // Returns early, so the state switch and the second Clicked call below are
                // skipped.
                return;
            }

            ClubChallengeHelper.ClubChallengeExtraInfoState state;
            state = ClubChallengeHelper.GetExtraInfoState(data.Phase, data.HasClubEnoughMembers, data.HasQualifiedForRidingPhase, data.UserGoalsLockedCount, data.GoalsLockedCount, data.GoalsCount);
            switch (state)
            {
                case ClubChallengeHelper.ClubChallengeExtraInfoState.NotEnoughMembers:
                    // Upcoming challenges with too few members get the default upcoming text and
                    // rules screen, not an invite prompt.
                    if (data.Phase != ClubChallengePhase.Upcoming)
                    {
                        SetNotEnoughMembersInfo(data);
                    }
                    else
                    {
                        SetDefaultInfo(data);
                    }
                    break;
                
                case ClubChallengeHelper.ClubChallengeExtraInfoState.NotQualifiedForRiding:
                    extraInfoLabel.text = I18n.Get("ClubChallengeNotEnoughLockedItemsInRidingPhaseDescriptionLabel");
                    // Only the button is hidden; the label stays and ClickAction is still set to
                    // run the remote action.
                    extraInfoButton?.SetDisplay(false);
                    ClickAction = async () =>
                    {
                        RemoteAppAction remoteAppAction = data.OnTileClickAction;
                        // A null OnTileClickAction makes the click do nothing.
                        if (remoteAppAction != null) await remoteAppAction.Process();
                    };
                    break;
                
                case ClubChallengeHelper.ClubChallengeExtraInfoState.NoLockedItemsAllGoalsLocked:
                    extraInfoLabel.text = I18n.Get("ClubChallengeUserHasNoLockedItemsInRidingPhaseDescriptionLabel");
                    
                    SetButtonText(I18n.Get("ClubChallengeViewChallengeButton").ToUpper());
                    ClickAction = async () =>
                    {
                        RemoteAppAction remoteAppAction = data.OnTileClickAction;
                        if (remoteAppAction != null) await remoteAppAction.Process();
                    };
                    break;
                
                case ClubChallengeHelper.ClubChallengeExtraInfoState.NoLockedItemsInRiding:
                    extraInfoLabel.text = I18n.Get("ClubChallengeUserHasNoLockedItemsInPreparationPhaseDescriptionLabel");
                    
                    SetButtonText(I18n.Get("ClubChallengeLockRoutesButton").ToUpper());
                    ClickAction = async () =>
                    {
                        RemoteAppAction remoteAppAction = data.OnTileClickAction;
                        if (remoteAppAction != null) await remoteAppAction.Process();
                    };
                    break;
                
                default:
                    SetDefaultInfo(data);
                    break;
            }
            
            // Attaches whichever action the switch produced; SetNotEnoughMembersInfo and
            // SetDefaultInfo assign ClickAction themselves before this runs.
            extraInfoButton?.Clicked(ClickAction);
        }

        /// <summary>
        /// Called only for tiny tiles. Riding shows a joined tag, and Finished and Results show an
        /// ended tag; every other phase leaves the tag area empty after Clear.
        /// </summary>
        private void SetPhaseTag(ClubChallengeTileViewModel data)
        {
            if (tags == null) return;

            tags.Clear();
            switch (data.Phase)
            {
                case ClubChallengePhase.Riding:
                    AddTag(I18n.Get("JoinedTag"), Design3.NonContextual.Eucalyptus.Default,
                        Design3.NonContextual.DarkInkBlue.Default);
                    break;
                
                case ClubChallengePhase.Finished:
                case ClubChallengePhase.Results:
                    AddTag(I18n.Get("ClubChallengeEndedPhaseName"), Design3.NonContextual.JonquilYellow.Default,
                        Design3.Text.OnColor);
                    break;
            }
        }

        private void SetButtonText(string text)
        {
            if (extraInfoButton != null)
            {
                extraInfoButton.text = text;
            }
        }

        /// <summary>
        /// Preparation asks for more active members and passes the rule's minimum into the text;
        /// later phases ask for members for the next challenge. A phase not listed keeps the
        /// previous label and button text, but every phase gets the invite click action.
        /// </summary>
        private void SetNotEnoughMembersInfo(ClubChallengeTileViewModel data)
        {
            switch (data.Phase)
            {
                case ClubChallengePhase.Preparation:
                    extraInfoLabel.text = I18n.Get("ClubChallengeInviteMembersDescriptionLabel", data.Rules.MinActiveMembersToCompleteChallenge);
                    
                    SetButtonText(I18n.Get("ClubChallengeInviteMembersButton").ToUpper());
                    break;
                
                case ClubChallengePhase.Riding:
                case ClubChallengePhase.Finished:
                case ClubChallengePhase.Results:
                    extraInfoLabel.text = I18n.Get("ClubChallengeInviteMembersForNextOneDescriptionLabel");
                    
                    SetButtonText(I18n.Get("ClubChallengeInviteMembersButton").ToUpper());
                    break;
            }

            ClickAction = () =>
            {
                // ShowInviteToClubDialog is async, and AsyncCall starts it from this synchronous
                // action.
                ShowInviteToClubDialog().AsyncCall();
            };
        }

        /// <summary>
        /// Upcoming keeps the info container visible with a rules screen action. Any other phase
        /// hides the container, which makes Set treat extra info as not shown and so display
        /// attributes and progress, and the click runs the remote action.
        /// </summary>
        private void SetDefaultInfo(ClubChallengeTileViewModel data)
        {
            if (data.Phase == ClubChallengePhase.Upcoming)
            {
                extraInfoLabel.text = I18n.Get("ClubChallengeUpcomingPhaseDescriptionLabel");
                
                SetButtonText(I18n.Get("ClubChallengeViewDetailsButton").ToUpper());
                ClickAction = () =>
                {
                    ClubChallengeRulesScreen screen = Screens.Create<ClubChallengeRulesScreen>();
                    screen.SetData(data.LogoImageUrl, data.GoalsCount, data.Rules.MinCountOfItemsLockedToCompleteChallenge, data.Rules.MaxCountOfItemsLockedByUser);
                    Screens.Push(screen);
                };
                return;
            }
            
            infoContainer.SetDisplay(false);
            ClickAction = async () =>
            {
                RemoteAppAction remoteAppAction = data.OnTileClickAction;
                if (remoteAppAction != null) await remoteAppAction.Process();
            };
        }

        /// <summary>
        /// Always adds the count of members with locked items, then at most one route row and one
        /// points row. Example: in Preparation with 3 of 10 goals locked and 250 club points, it
        /// adds the member count, 3 and 10 joined by a slash (each through the LockedRoutes
        /// formatter), and the points. Zero completed goals or zero points skip those rows.
        /// </summary>
        private void AddAttributes(ClubChallengeTileViewModel data)
        {
            if (attributes == null)
                return;

            // Nothing is cleared on this path, so earlier attribute elements remain but are
            // hidden.
            if (isExtraInfoShown)
            {
                attributes.SetDisplay(false);
                return;
            }
            
            attributes.Clear();
            attributes.SetDisplay(true);
            AddAttribute(new RegisteredUsers(data.MembersWithLockedItemsCount).GetFormattedValue(), "Images/Vector/icon-user-check");
            
            if (data.Phase == ClubChallengePhase.Preparation)
            {
                AddAttribute(new LockedRoutes(data.GoalsLockedCount).GetFormattedValue() + "/" + new LockedRoutes(data.GoalsCount).GetFormattedValue(), "Images/Vector/icon-route");
            }
            else if (data.GoalsCompletedCount > 0)
            {
                AddAttribute(new FinishedRoutes(data.GoalsCompletedCount).GetFormattedValue(), "Images/Vector/icon-route-check");
            }

            switch (data.Phase)
            {
                case ClubChallengePhase.Preparation:
                case ClubChallengePhase.Riding:
                    if (data.ClubPoints > 0)
                    {
                        AddAttribute(new ClubPoints(data.ClubPoints).GetFormattedValue(), "Images/Vector/icon-cp", Design3.NonContextual.Orange.Default);
                    }
                    break;
                
                case ClubChallengePhase.Finished:
                case ClubChallengePhase.Results:
                    if (data.EarnedClubPoints > 0)
                    {
                        // After the challenge ends, earned points use the exact value instead of
                        // the formatted one.
                        AddAttribute(new ClubPoints(data.EarnedClubPoints).GetExactValue(), "Images/Vector/icon-cp", Design3.NonContextual.Orange.Default);
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows either the goal bar or the user's lock slots, never both, and hides both while
        /// extra info is shown or for a tiny upcoming tile. Slots appear only in Preparation, for a
        /// participant, when the template has the Progress block. Otherwise the bar's maximum is
        /// GoalsCount and its value depends on the phase: Riding with 4 of 10 goals completed gives
        /// 4 of 10, and Upcoming gives 0.
        /// </summary>
        private void SetProgress(ClubChallengeTileViewModel data)
        {
            if (isExtraInfoShown || (isTiny && data.Phase == ClubChallengePhase.Upcoming))
            {
                progress.SetDisplay(false);
                userProgress?.SetDisplay(false);
                return;
            }
            bool isOnProgress = userProgress != null && data.Phase == ClubChallengePhase.Preparation && data.IsUserParticipating;
            userProgress?.SetDisplay(isOnProgress);
            progress.SetDisplay(!isOnProgress);
            if (isOnProgress)
            {
                SetUserProgress(data);
            }
            else
            {
                progress.highValue = data.GoalsCount;
                progress.value = data.Phase switch
                {
                    ClubChallengePhase.Preparation => data.GoalsLockedCount,
                    ClubChallengePhase.Riding or ClubChallengePhase.Finished or ClubChallengePhase.Results => data.GoalsCompletedCount,
                    _ => 0
                };
            }
        }

        /// <summary>
        /// One slot per allowed lock. With a maximum of 3 and 1 locked, slot 0 gets the on class
        /// and slots 1 and 2 do not; with 3 locked, all three get the blocked class instead. A
        /// maximum of 0 or less leaves the row empty.
        /// </summary>
        private void SetUserProgress(ClubChallengeTileViewModel data)
        {
            int maximum = data.Rules.MaxCountOfItemsLockedByUser;
            int users = data.UserGoalsLockedCount;
            bool isAllUsersLocked = users == maximum;
            
            userProgressElements.Clear();
            for (int i = 0; i < maximum; i++)
            {
                VisualElement element = new VisualElement
                {
                    pickingMode = PickingMode.Ignore
                };
                
                element.AddToClassList(ProgressElementClassName);
                if (isAllUsersLocked)
                {
                    element.AddToClassList(LockedClassName);
                }
                else
                {
                    element.EnableInClassList(ProgressLockedClassName, i < users);
                }
                userProgressElements.Add(element);
            }
        }

        /// <summary>
        /// Fetches the user's club with no cancellation and opens the invite dialog for it, passing
        /// whether the user's role in that club is Admin.
        /// </summary>
        private async Task ShowInviteToClubDialog()
        {
            ClubDetailData clubDetailData = await IoC.Get<SocialManager>().GetUserClubAsync(CancellationToken.None);
            
            Screens.ShowUitkDialog(new InviteToGroupDialog(clubDetailData.Id, GroupType.Club, clubDetailData.ClubUserData.UserRole == GroupUserRole.Admin), false);
        }
        
        /// <summary>
        /// Registered in Set as the per-minute update; it reads the stored tileData rather than
        /// taking a parameter.
        /// </summary>
        private void UpdateDescriptionLabel()
        {
            descriptionLabel.SetTextOrHide(GetDescriptionText(tileData));
        }
        
        /// <summary>
        /// Non-tiny tiles and upcoming challenges show timing text built from the start date and
        /// the current phase end date. Otherwise tiny tiles show counts: Preparation with 2 of 5
        /// locks passes "2/5" into the locked routes text, Riding passes completed over total
        /// goals, and every other phase gets the ended text.
        /// </summary>
        private string GetDescriptionText(ClubChallengeTileViewModel data)
        {
            if (!isTiny || data.Phase == ClubChallengePhase.Upcoming)
            {
                return ClubChallengeHelper.GetPhaseDescriptionTimeText(data.Phase, data.StartDate, data.CurrentPhaseEndDate); 
            }
            
            switch (data.Phase)
            {
                case ClubChallengePhase.Preparation:
                    return I18n.Get("ClubChallengeTileLockedRoutesLabel", $"{data.UserGoalsLockedCount}/{data.Rules.MaxCountOfItemsLockedByUser}");
                
                case ClubChallengePhase.Riding:
                    return I18n.Get("ClubChallengeFinishedRoutesLabel", $"{data.GoalsCompletedCount}/{data.GoalsCount}");
                        
                default:
                    return I18n.Get("ChallengeTileViewChallengeEndedLabel");
            }
        }
    }
}
