/*
 * A compact leaderboard row for a widget: it shows the position, name and distance in the user's
 * unit system, marks the leader and shades the current user's row.
 */
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social.Club
{
	public class ClubLeaderboardWidgetItem : UitkTemplateScript
	{
		private readonly VisualElement background;
		private readonly Label positionLabel;
		private readonly Label userNameLabel;
		private readonly Label distanceLabel;

		public ClubLeaderboardWidgetItem(VisualElement root, ClubLeaderboardWidgetItemData data) : base(root)
		{
			background = root.AssertQ<VisualElement>("Background");
			positionLabel = root.AssertQ<Label>("Position");
			userNameLabel = root.AssertQ<Label>("UserName");
			distanceLabel = root.AssertQ<Label>("Distance");
			
			// Distance is formatted with the same UnitFormatter and UnitSystem call as the full
			// screen row, so both views show the same units.
			var distance = UnitFormatter.Format(Units.FormatDistanceParts(UnitSystem, data.DistanceMeters));
			positionLabel.text = $"{data.Position}.";
			userNameLabel.text = data.UserName;
			distanceLabel.text = distance;
			
			// Only rank 1 gets a class here, whereas the full screen row also marks ranks 2 and 3.
			background.EnableInClassList("leader", data.Position == 1);
			background.EnableInClassList("background-subtle", data.IsCurrentUser);
		}
	}
}
