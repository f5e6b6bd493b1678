/*
 * Builds the results panel of a club challenge as a list of stat rows: routes completed, total
 * distance, total elevation, total riding time and club points earned. The constructor takes the
 * container's first authored child as the row template, keeps its asset, then empties the
 * container. Each SetData call rebuilds every row from the formatted results of
 * ClubChallengeHelper, passing each row through the private overload that clones the template and
 * appends it.
 */
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeResultWidget : UitkTemplateScript
    {
        private readonly VisualTreeAsset resultListItemAsset;
        private readonly VisualElement resultListContainer;

        private const string CoinsTextColorClass = "orange-default";

        public ClubChallengeResultWidget(VisualElement root) : base(root)
        {
            // The container name comes from the class name, so renaming the class also changes the
            // element looked up in the layout.
            resultListContainer = root.AssertQ($"{nameof(ClubChallengeResultWidget)}Background");
            // This must run before the Clear below, because the child at index 0 is the only
            // source of the row template and is removed there.
            resultListItemAsset = resultListContainer[0].GetTemplate();
            resultListContainer.Clear();
        }

        public void SetData(ClubChallengeDetailData challengeDetailData, ClubChallengeLeaderboardItemData clubLeaderboardData, string userId)
        {
            var formatedResults = ClubChallengeHelper.GetFormatedResults(challengeDetailData, clubLeaderboardData, userId);

            // Clearing first makes repeated SetData calls replace the rows instead of appending a
            // second set.
            resultListContainer.Clear();

            var iconImage = Resources.Load<VectorImage>("Images/Vector/icon-yes-circle");
            var title = I18n.Get("ClubChallengeResultsRoutesCompletedTitle");
            var data = formatedResults.CompletedAndTotalRoutes;

            SetData(title, data, iconImage);

            iconImage = Resources.Load<VectorImage>("Images/Vector/icon-distance");
            title = I18n.Get("ClubChallengeResultsTotalDistanceTitle");
            // Distance comes as a value part and a unit part, so the unit can be styled separately
            // from the number in the row.
            var (dataPart, unitPart) = formatedResults.TotalDistanceParts;
            SetData(title, dataPart, iconImage, unit: unitPart);

            iconImage = Resources.Load<VectorImage>("Images/Vector/icon-elevation");
            title = I18n.Get("ClubChallengeResultsTotalElevationTitle");
            (dataPart, unitPart) = formatedResults.TotalElevationParts;
            SetData(title, dataPart, iconImage, unit: unitPart);

            iconImage = Resources.Load<VectorImage>("Images/Vector/icon-stopwatch");
            title = I18n.Get("ClubChallengeResultsTotalRidingTimeTitle");
            data = formatedResults.TotalRidingTime;
            SetData(title, data, iconImage);

            iconImage = Resources.Load<VectorImage>("Images/Vector/icon-cp");
            title = I18n.Get("ClubChallengeResultsClubPointsEarnedTitle");
            // A null or empty points string is shown as "0", so the row never appears blank.
            data = string.IsNullOrEmpty(formatedResults.Points) ? "0" : formatedResults.Points;
            // Only this row passes a colour class, so only the points value gets the
            // "orange-default" styling.
            SetData(title, data, iconImage, CoinsTextColorClass);
        }

        /// <summary>
        /// Each call clones a fresh row from the template, fills it and appends it, so rows appear
        /// in the order of the calls above.
        /// </summary>
        private void SetData(string title, string data, VectorImage iconImage, string dataColorClass = null, string unit = null)
        {
            var item = new ClubChallengeResultItem(resultListItemAsset.CloneTree());
            item.SetData(title, data, iconImage, dataColorClass, unit);
            resultListContainer.Add(item.Root);
        }
    }
}
