/*
 * Shows a cooldown overlay after a race: a timer read from the CooldownTraining, up to five finish
 * results plus the user's own entry, and optional gear-shift buttons. A scheduled tick every 1000
 * ms refreshes the timer and applies ShiftingButtonsEnabled, so changes to that flag appear on the
 * next tick. The finish button and Escape both close the dialog and then run the finish action.
 * Each result row is built by RaceCoolDownDialogResultEntry from a template taken from the asset's
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Route;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class RaceCoolDownDialog : UitkDialog, IDialogWithShifting
    {
        private readonly Label coolDownTimeLabel;
        private readonly VisualElement resultsList;
        private readonly VisualElement myResultBox;
        private readonly VisualElement shiftingButtonsContainer;
        private readonly Action leaveAction;
        private readonly CooldownTraining cooldownTraining;
        private readonly VisualTreeAsset template;
        
        public bool ShiftingButtonsEnabled { get; set; }
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public override VisualElement Root { get; }
        /// <summary>
        /// No overlay tint, with the content aligned to the start of its container.
        /// </summary>
        public override PlacementStyle Style => new() {
            OverlayColor = Color.clear,
            Alignment = Justify.FlexStart
        };

        public RaceCoolDownDialog(CooldownTraining cooldown, Action finish, Action shiftGearPlus = null, Action shiftGearMinus = null) {
            var cooldownDialog = UitkScreensManager.Instance.GetDialogAsset<RaceCoolDownDialog>();
            var root = cooldownDialog.CloneTree();
            Root = root;

            coolDownTimeLabel = root.AssertQ("CoolDownBox").AssertQ<Label>("Value");
            var finishButton = root.AssertQ<Button>("FinishButton");

            shiftingButtonsContainer = Root.AssertQ<VisualElement>("ShiftingButtons");
            var minusButton = shiftingButtonsContainer.AssertQ<Button>("ShiftMinus");
            var plusButton = shiftingButtonsContainer.AssertQ<Button>("ShiftPlus");
            
            minusButton.Clicked(() => shiftGearMinus?.Invoke());
            plusButton.Clicked(() => shiftGearPlus?.Invoke());

            resultsList = root.AssertQ("ResultsList");
            myResultBox = root.AssertQ("MyResultBox");

            coolDownTimeLabel.text = TimeFormatter.Format(0);
            finishButton.Clicked(() => CloseAnd(finish));
            leaveAction = finish;
            cooldownTraining = cooldown;

            // The tick does nothing while cooldownTraining is null, so neither the timer nor the
            // shift buttons change then.
            root.schedule.Execute(SparseUpdate).Every(1000);
            // The template must be read from the asset's sample Result row before Clear removes
            // that row from the list.
            template = resultsList.AssertQ("Result").GetTemplate();
            resultsList.Clear();
        }

        public bool SetResults(List<UserEventFinishResult> eventFinishResult, UserEventFinishResult userResult) {
            if (resultsList == null) return false;
            // Returns false without touching either box when there are no results or no user
            // result.
            if (eventFinishResult is not { Count: > 0 }) return false;
            if (userResult == null) return false;

            resultsList?.Clear();
            myResultBox?.Clear();

            // A null first entry returns false after both boxes were already cleared, leaving them
            // empty. The first entry's time is the reference every row's gap is measured from.
            if (eventFinishResult[0] is not { } firstResult) return false;
            var winnerTime = firstResult.Time;

            // At most five entries are read; a null one is skipped rather than replaced, so fewer
            // rows can appear. A row is marked as the user's by matching FirebaseUid.
            foreach (var result in eventFinishResult.Take(5)) {
                if (result == null) continue;
                resultsList?.Add(new RaceCoolDownDialogResultEntry(template.CloneTree(), result, result.FirebaseUid == userResult.FirebaseUid, winnerTime).Root);
            }

            // The user's own row is always added here too, even when it also appears among the
            // first five.
            myResultBox?.Add(new RaceCoolDownDialogResultEntry(template.CloneTree(), userResult, true, winnerTime).Root);
            return true;
        }
        
        public override void OnEscape() => CloseAnd(leaveAction);

        private void SparseUpdate() {
            if(cooldownTraining == null) return;
            coolDownTimeLabel.text = TimeFormatter.Format(cooldownTraining.Time);
            
            shiftingButtonsContainer.SetDisplay(ShiftingButtonsEnabled);
        }

        /// <summary>
        /// Closes before running the action, the order used by both the finish button and Escape.
        /// </summary>
        private void CloseAnd(Action action) {
            Close();
            action?.Invoke();
        }
    }
    
    public class RaceCoolDownDialogResultEntry : UitkTemplateScript
    {
        public RaceCoolDownDialogResultEntry(VisualElement root, UserEventFinishResult result, bool isCurrentUser, TimeSpan winnerTime): base(root) {
            var backgroundElement = root.AssertQ("Background");
            var picture = root.AssertQ<RemoteImage>("ProfileImage");
            var nameLabel = root.AssertQ<Label>("NameLabel");
            var timeLabel = root.AssertQ<Label>("TimeLabel");
            var gapLabel = root.AssertQ<Label>("GapLabel");
            var rankLabel = root.AssertQ<Label>("RankLabel");

            // Exactly one of the two background classes is enabled, the inset one for the current
            // user.
            backgroundElement.EnableInClassList("background-inset", isCurrentUser);
            backgroundElement.EnableInClassList("background-subtle", !isCurrentUser);

            // Position of the racer: 0 means disqualified, a negative number means a non-final position (DNF).
            var rank = result.Position;
            // For example, 3 shows as "3.", -7 as "7+" and 0 as "0+".
            rankLabel.text = rank > 0 ? $"{rank}." : $"{Mathf.Abs(rank)}+";
            
            picture.Url = result.UserAvatarUrl;
            nameLabel.text = result.NameLong;
            timeLabel.text = TimeFormatter.Format(result.Time.TotalSeconds, TimeFormat.Style13);

            // A row whose time equals the winner's hides the gap; otherwise the difference is
            // shown with a plus, e.g. 3645 s against 3600 s gives a 45-second gap.
            var firstPlace = result.Time == winnerTime;
            gapLabel.SetDisplay(!firstPlace);
            if (!firstPlace) {
                var gap = result.Time - winnerTime;
                gapLabel.text = "+" + TimeFormatter.Format(gap.TotalSeconds, TimeFormat.Style13);
            }
        }
    }
}
