/*
 * Draws the friend badge used in leaderboard rows: a yellow pill with a centred user-star icon.
 * Colours and the icon are set once in Initialize, and each layout pass rounds the corners to half
 * the height and recentres the icon for the current size.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.GlobalChallenge.Content
{
	public class GlobalChallengeLeaderboardEntryFriendView : UIView
	{
		private UIImage friendIconImage;

		protected override void Initialize()
		{
			base.Initialize();
			BackgroundColor = Colors.Design3.NonContextual.JonquilYellow.Surface;
			friendIconImage = UIRect.Create<UIImage>(transform, "friendIconImage");
			friendIconImage.Sprite = Resources.Load<Sprite>("Images/Design3/icon-user-star");
			friendIconImage.Size = new Vector2(32, 32);
			friendIconImage.Color = Colors.Design3.NonContextual.JonquilYellow.Default;
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			SetCornerRadius(Height / 2);
			friendIconImage.Center = new Vector2(Width / 2, Height / 2);
		}
	}
}
