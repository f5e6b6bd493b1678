/*
 * Builds one leaderboard row from a template element. It finds the row's labels and image, hides
 * the finish-date and total-time columns unless showAllColumns is set, and fills the text from the
 * item data. It highlights the top three positions and the current user's club. A null item shows
 * an empty placeholder background and leaves every label untouched. Clicking a filled row pushes
 * the detail screen for that club.
 */
using System.Collections.Generic;
using NLog;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeLeaderboardTableItem : UitkTemplateScript
    {
        private readonly VisualElement background;
        private readonly Label positionLabel;
        private readonly RemoteImage clubImage;
        private readonly Label clubNameLabel;
        private readonly Label membersLabel;
        private readonly Label finishDateLabel;
        private readonly Label totalTimeLabel;
        private readonly Label completedRoutesLabel;
        private readonly Label goalRoutesLabel;
        
        private readonly VisualElement emptyBackground;

        /// <summary>
        /// The four classes are toggled in pairs: the current club gets extra-bold text in the
        /// default colour, and other rows get regular text in the muted colour.
        /// </summary>
        private const string LabelStyleNormalClass = "regular24";
        private const string LabelStyleHighlightClass = "extra-bold24";
        private const string LabelColorNormalClass = "muted";
        private const string LabelColorCurrentUserClass = "default";

        /// <summary>
        /// These are the labels that SetLabelsStyle restyles; the position and club-name labels are
        /// not in the list and keep their template style.
        /// </summary>
        private readonly List<Label> labels;

        public ClubChallengeLeaderboardTableItem(VisualElement root, ClubChallengeLeaderboardItemData data, bool showAllColumns, int routesToComplete, bool isCurrentClub) : base(root)
        {
            background = root.AssertQ<VisualElement>(name: "Background");
            positionLabel = root.AssertQ<Label>(name: "PositionLabel");
            clubImage = root.AssertQ<RemoteImage>(name: "ClubImage");
            clubNameLabel = root.AssertQ<Label>(name: "ClubName");
            membersLabel = root.AssertQ<Label>(name: "Members");
            finishDateLabel = root.AssertQ<Label>(name: "FinishDate");
            totalTimeLabel = root.AssertQ<Label>(name: "TotalTime");
            completedRoutesLabel = root.AssertQ<Label>(name: "RoutesCompletedDone");
            goalRoutesLabel = root.AssertQ<Label>(name: "RoutesCompletedGoal");
            
            labels = new List<Label>
            {
                membersLabel,
                finishDateLabel,
                totalTimeLabel,
                completedRoutesLabel,
                goalRoutesLabel
            };
            
            root.AssertQ<VisualElement>(name: "FinishDateColumn").SetDisplay(showAllColumns);
            root.AssertQ<VisualElement>(name: "TotalTimeColumn").SetDisplay(showAllColumns);
            
            emptyBackground = root.AssertQ<VisualElement>(name: "EmptyBackground");
            
            // Exactly one of the two backgrounds is visible: the placeholder for a null item, the
            // normal row otherwise.
            emptyBackground.SetDisplay(data == null);
            background.SetDisplay(data != null);
            
            SetData(data, routesToComplete, isCurrentClub);
        }

        private void SetData(ClubChallengeLeaderboardItemData data, int routesToComplete, bool isCurrentClub)
        {
            if (data == null)
            {
                return;
            }
            
            positionLabel.text = $"{data.Position}.";
            clubImage.Url = data.Club?.LogoUrl;
            clubNameLabel.text = data.Club?.Name;
            // Member count is shown against a fixed 30, so a club with 12 members reads "12/30";
            // with no club data the label reads "-".
            membersLabel.text = data.Club == null ? "-" : $"{data.Club.MembersCount}/{30}";
            // The completion time is converted to local time and printed in the short date format
            // "d"; the label reads "-" when there is no completion time.
            finishDateLabel.text = data.CompletedAt.HasValue ? $"{data.CompletedAt?.ToLocalTime():d}" : "-";
            // Total time appears only when the completed count equals routesToComplete exactly.
            // For example, with 5 of 5 routes it is formatted and "min" is shortened to "m", while
            // 4 of 5 shows "-".
            totalTimeLabel.text = data.CompletedCount == routesToComplete ? TimeFormatter.Format(data.TimeSecondsSum).Replace("min", "m") : "-";
            completedRoutesLabel.text = data.CompletedCount.ToString();
            goalRoutesLabel.text = routesToComplete.ToString();
            
            // Positions 1, 2 and 3 each set one class and any other position sets none. The "user"
            // class is independent, so a top-three row can also carry it.
            background.EnableInClassList("first", data.Position == 1);
            background.EnableInClassList("second", data.Position == 2);
            background.EnableInClassList("third", data.Position == 3);
            background.EnableInClassList("user", isCurrentClub);
            
            background.DeactivateChildrenPicking();
            background.Clicked(() =>
            {
                // The club id comes from data.ClubId rather than data.Club, so the click still
                // navigates when the club details are null.
                Screens.Push(new ClubDetailScreenAddress(data.ClubId));
            });
            
            SetLabelsStyle(isCurrentClub);
        }
        
        private void SetLabelsStyle(bool isCurrentClub)
        {
            for (int i = 0; i < labels.Count; i++)
            {
                labels[i].EnableInClassList(LabelStyleHighlightClass, isCurrentClub);
                labels[i].EnableInClassList(LabelStyleNormalClass, !isCurrentClub);
                
                labels[i].EnableInClassList(LabelColorCurrentUserClass, isCurrentClub);
                labels[i].EnableInClassList(LabelColorNormalClass, !isCurrentClub);
            }
        }
    }
}
